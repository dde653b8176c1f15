/*
 * Keeps an in-memory snapshot of the contacts from IContacts and answers lookups by mail address
 * from it. UpdateCacheAsync rebuilds the snapshot on a thread-pool task and then notifies
 * MessagingCenter. Until that has run once, lookups return null and the list is empty. One lock on
 * the instance guards both the list and the address dictionary, so readers never see a
 * half-rebuilt state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Contacts
{
    public class ContactsCache
    {
        #region Subscription management
        private readonly IContacts _contacts;

        public IContactsMessagingCenter MessagingCenter { get; }

        public ContactsCache(IContacts contacts) : this(contacts, new ContactsMessagingCenter())
        {
        }
        #endregion

        #region Data Cache
        readonly List<IContact> _cacheList = new List<IContact>();
        readonly Dictionary<string, IContact> _cacheDictionary = new Dictionary<string, IContact>();
        #endregion

        internal ContactsCache(IContacts contacts, IContactsMessagingCenter messagingCenter)
        {
            this._contacts = contacts;
            MessagingCenter = messagingCenter;
        }

        public virtual Task UpdateCacheAsync()
        {
            return Task.Run(() =>
            {
                UpdateCache();
                MessagingCenter.NotifyUpdateContactsCache(this);
            });
        }

        private void UpdateCache()
        {
            // Contacts are fetched before taking the lock, so readers are not blocked while the
            // source is being read.
            var list = _contacts.GetAllContacts().ToList();

            lock (this)
            {
                _cacheList.Clear();
                _cacheList.AddRange(list);

                _cacheDictionary.Clear();
                foreach (var item in list.SelectMany(c => c.MailAddresses.Where(a => !string.IsNullOrEmpty(a)).Select(a => new {Contact = c, MailAddress = a})))
                {
                    var key = item.MailAddress.ToLowerInvariant();
                    if (!_cacheDictionary.ContainsKey(key))
                    {
                        _cacheDictionary[key] = item.Contact;
                    }
                }
            }
        }

        public virtual IContact FindContactByMailAddress(string mailAddress)
        {
            if (string.IsNullOrEmpty(mailAddress))
            {
                return null;
            }

            lock (this)
            {
                // Lowercasing the query makes the match case-insensitive. An unknown address
                // leaves contact null.
                _cacheDictionary.TryGetValue(mailAddress.ToLowerInvariant(), out var contact);
                return contact;
            }
        }

        public virtual IEnumerable<IContact> GetAllContacts()
        {
            lock (this)
            {
                // Returns a copy, so callers can enumerate it after the lock is released even if
                // an update clears the list.
                return new List<IContact>(_cacheList);
            }
        }

    }
}
