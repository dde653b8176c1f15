/*
 * Receives the in-app broadcast that ContactAccessActivity sends after a pick, and raises
 * ContactPicked with the compose item key, the picked flag and the contact. Each extra is read
 * only when it is present: a missing flag means false, and a missing key or contact means null.
 * The parceled contact is copied into a ContactForPickResult that exposes the display name, mail
 * addresses and phone numbers.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Java.Lang;

using BelriVo.Core.Common.Contacts;
using Android.Widget;
using System.Net.Mail;
using BelriVo.Core.Droid.Utility;

namespace BelriVo.Core.Droid.Contacts
{
    [BroadcastReceiver(Exported = false)]
    public class PickContactReceiver : BroadcastReceiver
    {
        /// <summary>
        /// The sender builds its intent from these same constants, so the action and extra names
        /// must stay in step on both sides.
        /// </summary>
        public const string ActionKey = "PickContactReceiver.Action";
        public const string ExtraIsPicked = "PickContactReceiver.IsPicked";
        public const string ExtraParcelableContact = "PickContactReceiver.ParcelableContact";
        public const string ExtraKey = "PickContactReceiver.ComposeItemKey";

        [SecuritySafeCritical]
        public override void OnReceive(Context context, Intent intent)
        {
            var isPick = false;
            var parceableContact = default(ParcelableContact);
            var composeItemKey = default(string);

            // Broadcasts with any other action are ignored.
            if (intent.Action != ActionKey)
            {
                return;
            }
            if (intent.Extras != null && intent.Extras.ContainsKey(ExtraIsPicked))
            {
                isPick = intent.Extras.GetBoolean(ExtraIsPicked);
            }
            if (intent.Extras != null && intent.Extras.ContainsKey(ExtraParcelableContact))
            {
                // An extra that is not a ParcelableContact becomes null through the "as" cast.
                parceableContact = intent.GetParcelableExtra(ExtraParcelableContact) as ParcelableContact;
            }
            if (intent.Extras != null && intent.Extras.ContainsKey(ExtraKey))
            {
                composeItemKey = intent.GetStringExtra(ExtraKey);
            }

            // With no subscriber attached, the result is dropped.
            if (ContactPicked != null)
            {
                IContact contact = null;
                if (parceableContact != null)
                {
                    contact = new ContactForPickResult()
                    {
                        DisplayName = parceableContact.DisplayName,
                        MailAddresses = parceableContact.MailAddresses,
                        PhoneNumbers = parceableContact.PhoneNumbers,
                    };
                }

                // Subscribers receive the compose item key first, so they can match the result to
                // the compose item that started the pick.
                ContactPicked(composeItemKey, isPick, contact);
            }
        }

        public event Action<string, bool, IContact> ContactPicked;
    }

    public class ContactForPickResult : IContact
    {
        /// <summary>
        /// The backing lists are private; each getter returns a fresh copy, so changes to a
        /// returned list do not affect this object.
        /// </summary>
        private readonly List<string> _mailAddresses = new List<string>();
        private readonly List<string> _phoneNumbers = new List<string>();

        int Id => throw new NotImplementedException();

        public string DisplayName { get; internal set; }

        int PhotoId => throw new NotImplementedException();

        string PhotoUri => throw new NotImplementedException();

        public string FamilyName => throw new NotImplementedException();

        public string GivenName => throw new NotImplementedException();

        public string MiddleName => throw new NotImplementedException();

        public string PhoneticFamilyName => throw new NotImplementedException();

        public string PhoneticGivenName => throw new NotImplementedException();

        public string PhoneticMiddleName => throw new NotImplementedException();

        public IList<string> MailAddresses
        {
            get
            {
                return new List<string>(_mailAddresses);
            }
            internal set
            {
                // The setter replaces the contents rather than the list instance, so earlier
                // copies stay unaffected.
                _mailAddresses.Clear();
                _mailAddresses.AddRange(value);
            }
        }

        public IList<string> PhoneNumbers
        {
            get
            {
                return new List<string>(_phoneNumbers);
            }
            internal set
            {
                _phoneNumbers.Clear();
                _phoneNumbers.AddRange(value);
            }
        }

        public System.IO.Stream GetPhotoStream()
        {
            throw new NotImplementedException();
        }
    }
}
