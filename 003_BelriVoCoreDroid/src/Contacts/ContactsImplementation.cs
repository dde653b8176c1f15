/*
 * Loads the whole device address book into Contact objects through thin wrappers around Context
 * and ContentResolver. GetAllContacts runs three independent provider queries and joins them by
 * contact id. The first query takes structured-name rows, giving one summary per contact; the
 * other two take email rows and phone rows, each grouped by contact_id. Without READ_CONTACTS the
 * result is empty. A null cursor or a missing column yields an empty result for that query, and a
 * row that throws while being read is dropped. ContextWrapper creates new wrapper objects on each
 * property access, while ContentResolverWrapper forwards each call straight to the platform
 * resolver.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content.PM;
using Android.Database;
using Android.Provider;

using AndroidX.Core.Content;

using Java.Lang;

using BelriVo.Core.Common.Contacts;

namespace BelriVo.Core.Droid.Contacts
{

    internal class ContextWrapper : IContextWrapper
    {
        private Android.Content.Context _context;

        public IContextWrapper ApplicationContext
        {
            get
            {
                // Each access wraps the application context in a new wrapper.
                return new ContextWrapper(_context.ApplicationContext);
            }
        }

        public IContentResolverWrapper ContentResolver
        {
            get
            {
                // Each access returns a new wrapper around the context's current ContentResolver.
                return new ContentResolverWrapper(_context.ContentResolver);
            }
        }

        public object Context
        {
            get
            {
                return _context;
            }
        }

        internal ContextWrapper(Android.Content.Context context)
        {
            _context = context;
        }
    }

    internal class ContentResolverWrapper : IContentResolverWrapper
    {
        private Android.Content.ContentResolver _contentResolver;

        public virtual ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return _contentResolver.Query(uri, projection, selection, selectionArgs, sortOrder);
        }

        public virtual System.IO.Stream OpenContactPhotoInputStream(Android.Net.Uri contactUri, bool preferHighres)
        {
            // Delegates to the platform helper that opens the photo stream for a contact URI,
            // preferring the high-resolution image when asked.
            return ContactsContract.Contacts.OpenContactPhotoInputStream(_contentResolver, contactUri, preferHighres);
        }

        public virtual void RegisterContentObserver(Android.Net.Uri uri, bool notifyForDescendents, ContentObserver observer)
        {
            _contentResolver.RegisterContentObserver(uri, notifyForDescendents, observer);
        }

        public virtual void UnregisterContentObserver(ContentObserver observer)
        {
            _contentResolver.UnregisterContentObserver(observer);
        }

        internal ContentResolverWrapper(Android.Content.ContentResolver contentResolver)
        {
            _contentResolver = contentResolver;
        }
    }

    public class ContactsImplementation : IContacts
    {
        private IContextWrapper ApplicationContext { get; }

        internal ContactsImplementation(IContextWrapper context)
        {
            // Only the given wrapper's application-context wrapper is kept, so every later query
            // and permission check goes through the application context.
            ApplicationContext = context.ApplicationContext;
        }

        public ContactsImplementation(Android.Content.Context context) : this(new ContextWrapper(context))
        {
        }

        public virtual IEnumerable<IContact> GetAllContacts()
        {
            if (!IsGrantedReadContacts())
            {
                return Enumerable.Empty<IContact>();
            }

            // The three queries run one after another, each over the whole table, with no shared
            // transaction, so a change between them can leave ids present in one result and absent
            // from another.
            var summaries = GetSummaries();
            var mailAddresses = GetMailAddresses();
            var phoneNumbers = GetPhoneNumbers();

            foreach (var contact in summaries)
            {
                // Only contacts that have entries in a map get lists assigned; the others keep
                // whatever Contact holds by default. For example, email rows (7,a), (7,b) and
                // (9,c) give contact 7 [a, b], contact 9 [c], and contact 8 nothing.
                if (mailAddresses.ContainsKey(contact.Id))
                {
                    contact.MailAddresses = mailAddresses[contact.Id];
                }

                if (phoneNumbers.ContainsKey(contact.Id))
                {
                    contact.PhoneNumbers = phoneNumbers[contact.Id];
                }
            }

            return summaries;
        }

        internal virtual bool IsGrantedReadContacts()
        {
            var permission = ContextCompat.CheckSelfPermission((Android.Content.Context)ApplicationContext.Context, Android.Manifest.Permission.ReadContacts);
            return permission == Permission.Granted;
        }

        /// <summary>
        /// Queries the Data table, which holds one row per data item rather than one per contact,
        /// restricted to structured-name rows so each contact appears once in the result.
        /// </summary>
        internal virtual List<Contact> GetSummaries()
        {
            var uri = ContactsContract.Data.ContentUri;
            // The generic data columns are read as the structured-name fields, following the
            // mapping in the initializer below: data2 given, data3 family, data5 middle, data7,
            // data8 and data9 phonetic given, middle and family.
            var projection = new[] { "contact_id", "display_name", "photo_id", "photo_uri", "data3", "data2", "data5", "data9", "data7", "data8" };
            string selection = "mimetype = ?";
            string[] selectionArgs = new[] { ContactsContract.CommonDataKinds.StructuredName.ContentItemType };
            // Sorting by contact_id makes the returned list ordered by contact id.
            var sortOrder = "contact_id";

            using (var cursor = ApplicationContext.ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder))
            {
                if (cursor == null)
                {
                    return new List<Contact>();
                }

                try
                {
                    // GetColumnIndexOrThrow throws IllegalArgumentException when a column is
                    // absent; that is caught below and turns into an empty list.
                    var contactId = cursor.GetColumnIndexOrThrow("contact_id");
                    var displayName = cursor.GetColumnIndexOrThrow("display_name");
                    var photoId = cursor.GetColumnIndexOrThrow("photo_id");
                    var photoUri = cursor.GetColumnIndexOrThrow("photo_uri");
                    var data3 = cursor.GetColumnIndexOrThrow("data3");
                    var data2 = cursor.GetColumnIndexOrThrow("data2");
                    var data5 = cursor.GetColumnIndexOrThrow("data5");
                    var data9 = cursor.GetColumnIndexOrThrow("data9");
                    var data7 = cursor.GetColumnIndexOrThrow("data7");
                    var data8 = cursor.GetColumnIndexOrThrow("data8");

                    var list = new List<Contact>();
                    while (cursor.MoveToNext())
                    {
                        // A row that fails to read is skipped, and the remaining rows are still
                        // collected.
                        try
                        {
                            var contact = new Contact(ApplicationContext)
                            {
                                Id = cursor.GetInt(contactId),
                                DisplayName = cursor.GetString(displayName),
                                PhotoId = cursor.GetInt(photoId),
                                PhotoUri = cursor.GetString(photoUri),
                                FamilyName = cursor.GetString(data3),
                                GivenName = cursor.GetString(data2),
                                MiddleName = cursor.GetString(data5),
                                PhoneticFamilyName = cursor.GetString(data9),
                                PhoneticGivenName = cursor.GetString(data7),
                                PhoneticMiddleName = cursor.GetString(data8),
                            };
                            list.Add(contact);
                        }
                        catch
                        { }
                    }
                    // The finally block closes the cursor before this list reaches the caller.
                    return list;
                }
                catch (IllegalArgumentException)
                { }
                finally
                {
                    cursor.Close();
                }
                // Reached only after the IllegalArgumentException was caught.
                return new List<Contact>();
            }
        }

        /// <summary>
        /// Builds a map from contact_id to that contact's email addresses (data1 of email rows) in
        /// cursor order; duplicate addresses are kept.
        /// </summary>
        internal virtual Dictionary<int, List<string>> GetMailAddresses()
        {
            var uri = ContactsContract.CommonDataKinds.Email.ContentUri;
            var projection = new[] { "contact_id", "data1" };
            string selection = null;
            string[] selectionArgs = null;
            string sortOrder = null;

            using (var cursor = ApplicationContext.ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder))
            {
                if (cursor == null)
                {
                    return new Dictionary<int, List<string>>();
                }

                try
                {
                    var contactId = cursor.GetColumnIndexOrThrow("contact_id");
                    var data1 = cursor.GetColumnIndexOrThrow("data1");
                    var map = new Dictionary<int, List<string>>();
                    while (cursor.MoveToNext())
                    {
                        try
                        {
                            var id = cursor.GetInt(contactId);
                            var mail = cursor.GetString(data1);
                            List<string> list;
                            // The first row for an id creates its list, and later rows append to
                            // it.
                            if (map.ContainsKey(id))
                            {
                                list = map[id];
                            }
                            else
                            {
                                list = new List<string>();
                                map.Add(id, list);
                            }
                            list.Add(mail);
                        }
                        catch
                        { }
                    }
                    return map;
                }
                catch (IllegalArgumentException)
                { }
                finally
                {
                    cursor.Close();
                }
                return new Dictionary<int, List<string>>();
            }
        }

        /// <summary>
        /// Same shape as GetMailAddresses, but over phone rows; data1 holds the number as stored,
        /// with no normalisation.
        /// </summary>
        internal virtual Dictionary<int, List<string>> GetPhoneNumbers()
        {
            var uri = ContactsContract.CommonDataKinds.Phone.ContentUri;
            var projection = new[] { "contact_id", "data1" };
            string selection = null;
            string[] selectionArgs = null;
            string sortOrder = null;

            using (var cursor = ApplicationContext.ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder))
            {
                if (cursor == null)
                {
                    return new Dictionary<int, List<string>>();
                }

                try
                {
                    var contactId = cursor.GetColumnIndexOrThrow("contact_id");
                    var data1 = cursor.GetColumnIndexOrThrow("data1");
                    var map = new Dictionary<int, List<string>>();
                    while (cursor.MoveToNext())
                    {
                        try
                        {
                            var id = cursor.GetInt(contactId);
                            var phoneNumber = cursor.GetString(data1);
                            List<string> list;
                            if (map.ContainsKey(id))
                            {
                                list = map[id];
                            }
                            else
                            {
                                list = new List<string>();
                                map.Add(id, list);
                            }
                            list.Add(phoneNumber);
                        }
                        catch
                        { }
                    }
                    return map;
                }
                catch (IllegalArgumentException)
                { }
                finally
                {
                    cursor.Close();
                }
            }
            // Reached after a null-safe failure path, such as a caught missing column, and returns
            // an empty map just as the other queries do.
            return new Dictionary<int, List<string>>();
        }
    }
}
