/*
 * Runs the system contact picker for one compose item and reports the outcome by broadcast.
 * OnCreate takes the compose item key from the launching intent and starts a pick limited to email
 * entries. OnActivityResult queries the returned URI through an AsyncQueryHandler, whose callback
 * builds a ParcelableContact off the UI thread; that contact also holds every phone number sharing
 * the picked contact's lookup key. Once the picker has been requested, each outcome sends one
 * broadcast to PickContactReceiver in this package and then finishes the activity. The broadcast
 * carries the key, a picked flag and the contact, which is null on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Database;
using Android.Widget;

using AndroidX.AppCompat.App;

using BelriVo.Core.Droid.Utility;

namespace BelriVo.Core.Droid.Contacts
{
    [Activity(Exported = false, Theme = "@style/MyTheme")]
    public class ContactAccessActivity : AppCompatActivity
    {
        /// <summary>
        /// The caller must put a non-empty value under this key, or the activity finishes at once
        /// without broadcasting.
        /// </summary>
        public const string ExtraKey = "ComposeItemGuId";
        private static readonly int REQUEST_CODE = 100;

        private string ComposeItemKey { get; set; }

        private class ContactAsyncQueryHandler : AsyncQueryHandler
        {
            public ContactAsyncQueryHandler(ContentResolver cr) : base(cr)
            {
            }

            /// <summary>
            /// The cookie is the activity itself, as passed to StartQuery in OnActivityResult.
            /// </summary>
            protected override void OnQueryComplete(int token, Java.Lang.Object cookie, ICursor cursor)
            {
                base.OnQueryComplete(token, cookie, cursor);

                var activity = (ContactAccessActivity)cookie;

                // MoveToNext places the cursor on its first row, and only that row is read; an
                // empty result counts as not picked.
                if (cursor == null || !cursor.MoveToNext())
                {
                    activity.SendContactBroadcast(false);
                    activity.RunOnUiThread(() => activity.Finish());
                }
                else
                {
                    // CreateParcelableContact runs a second, synchronous provider query, so it is
                    // moved off the callback thread; Finish is marshalled back to the UI thread
                    // afterwards.
                    Task.Run(() =>
                    {
                        try
                        {
                            // CreateParcelableContact closes this cursor.
                            var contact = ContactAccessActivity.CreateParcelableContact(activity.ApplicationContext, cursor);
                            activity.SendContactBroadcast(true, contact);
                        }
                        catch (Exception)
                        {
                            activity.SendContactBroadcast(false);
                        }
                        activity.RunOnUiThread(() => activity.Finish());
                    });
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The picker is started only on a fresh create; after re-creation, its result still
            // arrives through OnActivityResult.
            if (savedInstanceState == null)
            {
                if (Intent == null)
                {
                    Finish();
                    return;
                }

                ComposeItemKey = Intent.GetStringExtra(ExtraKey);
                if (string.IsNullOrEmpty(ComposeItemKey))
                {
                    Finish();
                    return;
                }

                var intent = new Intent(Intent.ActionPick, ContactsContract.Contacts.ContentUri);
                // Setting the email content type limits the picker to email rows, so the returned
                // URI points at a data row whose data1 column holds the chosen address.
                intent.SetType(ContactsContract.CommonDataKinds.Email.ContentType);

                try
                {
                    StartActivityForResult(intent, REQUEST_CODE);
                }
                catch (ActivityNotFoundException)
                {
                    // The failure broadcast goes out before Finish, and the no-app message is
                    // shown last.
                    SendContactBroadcast(false);
                    Finish();
                    QLMessage.Show(global::Android.App.Application.Context.Resources.GetString(Resource.String.notification_no_app_found));
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Results for other request codes, cancellation and any non-Ok result all take the
            // else branch and report not picked.
            if (requestCode == REQUEST_CODE && resultCode == Result.Ok)
            { 
                var uri = data.Data;
                if (uri == null)
                {
                    SendContactBroadcast(false);
                    Finish();
                    return;
                }

                var array = new ContactAsyncQueryHandler(ContentResolver);
                // Token 0 is unused; the null projection requests all columns, so display_name,
                // data1 and lookup are available to CreateParcelableContact.
                array.StartQuery(0, this, uri, null, null, null, null);
            }
            else
            {
                SendContactBroadcast(false);
                Finish();
                return;
            }
        }

        private void SendContactBroadcast(bool isPicked, ParcelableContact contact = null)
        {
            var intent = new Intent(PickContactReceiver.ActionKey);
            // Restricting the intent to this package lets the non-exported PickContactReceiver of
            // the same app receive it.
            intent.SetPackage(PackageName);
            intent.PutExtra(PickContactReceiver.ExtraKey, ComposeItemKey);
            intent.PutExtra(PickContactReceiver.ExtraIsPicked, isPicked);
            intent.PutExtra(PickContactReceiver.ExtraParcelableContact, contact);

            SendBroadcast(intent);
        }

        /// <summary>
        /// Returns null when either argument is null; otherwise it reads the current row, closes
        /// the cursor, then queries phone rows by the row's lookup key.
        /// </summary>
        internal static ParcelableContact CreateParcelableContact(Context context, ICursor cursor)
        {
            if (context == null || cursor == null)
            {
                return null;
            }

            string displayName;
            string mailAddress;
            string lookupKey;
            try
            {
                // Any column that is missing or unreadable becomes an empty string rather than
                // failing the whole pick.
                displayName = cursor.SafeGetString("display_name", "");
                mailAddress = cursor.SafeGetString("data1", "");
                lookupKey = cursor.SafeGetString("lookup", "");
            }
            finally
            {
                // The cursor is closed here, before the phone query runs, so the caller must not
                // use it afterwards.
                cursor.Close();
            }

            var mailAddresses = new List<string>();
            var phoneNumbers = new List<string>();

            // The mail list always holds exactly the one picked address, which may be the empty
            // string.
            mailAddresses.Add(mailAddress);

            var selection = "lookup = ?";
            // Phone rows of the same contact share its lookup key; for example, a key with two
            // phone rows yields two numbers. An empty key from a failed read simply matches
            // nothing.
            var selectionArgs = new[] { lookupKey };
            using (var dataCursor = context.ContentResolver.Query(ContactsContract.CommonDataKinds.Phone.ContentUri, null, selection, selectionArgs, null))
            {
                try
                {
                    // A null cursor leaves the index null, and the loop never runs; a missing
                    // number column throws IllegalArgumentException, which is caught below and
                    // leaves the list empty.
                    int? phoneNumberIndex = dataCursor?.GetColumnIndexOrThrow(ContactsContract.CommonDataKinds.Phone.Number);
                    while (dataCursor?.MoveToNext() == true)
                    {
                        var currentPhoneNumber = dataCursor.SafeGetString(phoneNumberIndex.Value);
                        // SafeGetString returns null on failure, and those entries are skipped.
                        if (currentPhoneNumber != null)
                        {
                            phoneNumbers.Add(currentPhoneNumber);
                        }
                    }
                }
                catch (Java.Lang.IllegalArgumentException)
                { }
                finally
                {
                    dataCursor?.Close();
                }
            }

            return new ParcelableContact(displayName, mailAddresses.ToArray(), phoneNumbers.ToArray());
        }
    }
}
