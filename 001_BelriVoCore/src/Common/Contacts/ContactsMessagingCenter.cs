/*
 * Publishes contacts-cache updates through one static Prism event aggregator shared by every
 * instance. A subscriber registered through any instance therefore receives updates published
 * through any other.
 */
using System;
using Prism.Events;

namespace BelriVo.Core.Common.Contacts
{
    public class ContactsMessagingCenter : IContactsMessagingCenter
    {
        #region Property
        static IEventAggregator Instance { get; } = new EventAggregator();
        #endregion

        #region IContactsMessagingCenter Impl

        public void NotifyUpdateContactsCache(ContactsCache contactsCache)
        {
            // All three operations lock the shared aggregator, so publishing and subscription
            // changes never overlap across threads.
            lock (Instance)
            {
                var value = new ContactsEventValue(ContactsEventType.UpdateContactsCache, contactsCache);
                Instance.GetEvent<ContactsEvent>().Publish(value);
            }
        }

        public void Subscribe(Action<ContactsEventValue> subScriber)
        {
            lock (Instance)
            {
                Instance.GetEvent<ContactsEvent>().Subscribe(subScriber);
            }
        }

        public void Unsubscribe(Action<ContactsEventValue> subScriber)
        {
            lock (Instance)
            {
                Instance.GetEvent<ContactsEvent>().Unsubscribe(subScriber);
            }
        }
        #endregion
    }
}
