/*
 * Intent helpers for an extra that a sender may supply either as one value or as a collection,
 * each returning a sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Net;
using BelriVo.Core.Common.MailComposer;
using IParcelable = Android.OS.IParcelable;
using BelriVo.Core.Common.Utility;

namespace BelriVo.Core.Droid.MailComposer
{
    internal static class IntentExtension
    {
        /// <summary>
        /// A string array takes precedence over a single string under the same key; a lone string
        /// becomes a one-item sequence, and a missing key gives an empty sequence.
        /// </summary>
        internal static IEnumerable<string> GetStringOrStringArrayExtra(this Intent intent, string key)
        {
            var array = intent.GetStringArrayExtra(key);
            if (array != null)
            {
                return array;
            }

            var value = intent.GetStringExtra(key);
            if (value != null)
            {
                return new string[] { value };
            }
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// An array list is preferred, and items in it that are not IParcelable are dropped by
        /// OfType; a single extra that fails the cast counts as absent.
        /// </summary>
        internal static IEnumerable<IParcelable> GetParcelableOrParcelableArrayListExtra(this Intent intent, string key)
        {
            var parcelableArrayList = intent.GetParcelableArrayListExtra(key);
            if (parcelableArrayList != null)
            {
                return parcelableArrayList.OfType<IParcelable>();
            }
            else
            {
                var parcelable = intent.GetParcelableExtra(key) as IParcelable;
                if (parcelable != null)
                {
                    return new IParcelable[] { parcelable };
                }
            }
            return Enumerable.Empty<IParcelable>();
        }
    }
}
