using System.Collections.Generic;
using System.IO;
using Android.Provider;
using BelriVo.Core.Common.Contacts;

namespace BelriVo.Core.Droid.Contacts
{
    /// <summary>
    /// One contact of the device address book as ContactsImplementation reads it. The photo is
    /// read from the contacts provider when asked for.
    /// </summary>
    public class Contact : IContact
    {
        private readonly IContextWrapper _context;

        public Contact(IContextWrapper context)
        {
            _context = context;
        }

        public int Id { get; set; }

        public string DisplayName { get; set; }

        public int PhotoId { get; set; }

        public string PhotoUri { get; set; }

        public string FamilyName { get; set; }

        public string GivenName { get; set; }

        public string MiddleName { get; set; }

        public string PhoneticFamilyName { get; set; }

        public string PhoneticGivenName { get; set; }

        public string PhoneticMiddleName { get; set; }

        public IList<string> MailAddresses { get; set; } = new List<string>();

        public IList<string> PhoneNumbers { get; set; } = new List<string>();

        public Stream GetPhotoStream()
        {
            var contactUri = Android.Net.Uri.WithAppendedPath(ContactsContract.Contacts.ContentUri, Id.ToString());
            return _context.ContentResolver.OpenContactPhotoInputStream(contactUri, true);
        }
    }
}
