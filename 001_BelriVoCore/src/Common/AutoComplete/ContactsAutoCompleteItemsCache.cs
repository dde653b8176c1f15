/*
 * Keeps a list of autocomplete entries built from all contacts and rebuilds it whenever the
 * contacts cache publishes an event. A rebuild runs on the thread pool. Entries are created
 * outside the lock, then swapped into the list under the lock, and subscribers are told afterwards
 * through MessagingCenter. Readers get a copy taken under the same lock, so they see either the
 * old list or the new one, never a half-filled list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Unity;

using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Dependency;

namespace BelriVo.Core.Common.AutoComplete
{
    public class ContactsAutoCompleteItemsCache : IDisposable
    {
        public IContactsAutoCompleteItemMessagingCenter MessagingCenter { get; }

        private IContactsMessagingCenter ContactsMessagingCenter { get; }

        private Action<ContactsEventValue> ContactReceiverAction { get; set; }

        private readonly List<IAutoCompleteItem> _cache = new List<IAutoCompleteItem>();

        internal ContactsAutoCompleteItemsCache() : this(new ContactsAutoCompleteItemMessagingCenter())
        { }

        internal ContactsAutoCompleteItemsCache(IContactsAutoCompleteItemMessagingCenter center)
        {
            this.MessagingCenter = center;
            // Any contacts event starts a rebuild, whatever the event contains. The returned task
            // is not awaited, so the handler returns at once.
            ContactReceiverAction = (v) =>
            {
                UpdateCacheAsync();
            };
            // The contacts cache is resolved from the Unity container, so it must be registered
            // before this object is built.
            ContactsMessagingCenter = DependencyManager.Instance.Container.Resolve<BelriVo.Core.Common.Contacts.ContactsCache>().MessagingCenter;
            ContactsMessagingCenter.Subscribe(ContactReceiverAction);
        }

        public virtual Task UpdateCacheAsync()
        {
            return Task.Run(() =>
            {
                UpdateCache();
                MessagingCenter.NotifyUpdateCache(this);
            });
        }

        private void UpdateCache()
        {
            var contactItems = CreateAllContactAucoCompleteItems();
            lock (this)
            {
                _cache.Clear();
                _cache.AddRange(contactItems);
            }
        }

        internal IList<IAutoCompleteItem> CreateAllContactAucoCompleteItems()
        {
            // One entry is made per non-empty address of each contact whose address list is
            // non-null. Entries are split by whether the contact has any phonetic name text.
            var withoutPhoneticNameContacts = new List<IAutoCompleteItem>();
            var withPhoneticNameContacts = new List<IAutoCompleteItem>();
            foreach (var contact in DependencyManager.Instance.Container.Resolve<BelriVo.Core.Common.Contacts.ContactsCache>().GetAllContacts())
            {
                if (contact.MailAddresses != null)
                {
                    var phoneticName = CreatePhoneticName(contact);
                    foreach (var mailAddress in contact.MailAddresses)
                    {
                        if (!string.IsNullOrEmpty(mailAddress))
                        {
                            var item = new ContactAutoCompleteItem(contact.DisplayName, phoneticName, mailAddress);
                            if (string.IsNullOrEmpty(phoneticName))
                            {
                                withoutPhoneticNameContacts.Add(item);
                            }
                            else
                            {
                                withPhoneticNameContacts.Add(item);
                            }
                        }
                    }
                }
            }
            return MergeItems(withPhoneticNameContacts, withoutPhoneticNameContacts);
        }

        private IList<IAutoCompleteItem> MergeItems(IList<IAutoCompleteItem> itemsWithPhoneticName, IList<IAutoCompleteItem> itemsWithoutPhoneticName)
        {
            // Entries with a phonetic name come first, in contact order, with duplicates kept.
            // Entries without one are deduplicated through a hash set and added only when no
            // phonetic entry shows the same text. For example, two contacts both shown as Name
            // <addr>, one with a phonetic name, yield one entry.
            var mergeItems = new List<IAutoCompleteItem>(itemsWithPhoneticName);
            var hashItemsWithPhoneticName = new HashSet<IAutoCompleteItem>(itemsWithPhoneticName);
            new HashSet<IAutoCompleteItem>(itemsWithoutPhoneticName).ForEach(obj =>
            {
                if (!hashItemsWithPhoneticName.Contains(obj))
                {
                    mergeItems.Add(obj);
                }
            });

            return mergeItems;
        }

        private string CreatePhoneticName(IContact contact)
        {
            // Parts are joined in family, middle, given order with no separator. Null parts add
            // nothing, so all-null parts give an empty string.
            return contact.PhoneticFamilyName + contact.PhoneticMiddleName + contact.PhoneticGivenName;
        }
        public virtual IEnumerable<IAutoCompleteItem> GetAllItems()
        {
            lock (this)
            {
                return new List<IAutoCompleteItem>(_cache);
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                ContactsMessagingCenter.Unsubscribe(ContactReceiverAction);
                _cache.Clear();
            }
        }
    }
}
