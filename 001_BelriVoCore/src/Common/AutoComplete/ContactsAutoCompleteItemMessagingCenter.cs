/*
 * Publishes and subscribes to the contacts-autocomplete update event through one static Prism
 * event aggregator, so every instance of this class shares the same subscribers. Each operation
 * locks the aggregator, which serializes publish, subscribe and unsubscribe across threads.
 */
using System;
using Prism.Events;

namespace BelriVo.Core.Common.AutoComplete
{
    public class ContactsAutoCompleteItemMessagingCenter : IContactsAutoCompleteItemMessagingCenter
    {
        private static IEventAggregator Instance { get; } = new EventAggregator();

        public void NotifyUpdateCache(ContactsAutoCompleteItemsCache cache)
        {
            lock (Instance)
            {
                var val = new ContactsAutoCompleteItemEventValue(ContactsAutoCompleteItemType.UpdateContactsCache, cache);
                // Subscribers run while the lock is still held, so a subscriber that blocks also
                // blocks other publishers and subscribers.
                Instance.GetEvent<ContactsAutoCompleteItemEvent>().Publish(val);
            }
        }

        public void Subscribe(Action<ContactsAutoCompleteItemEventValue> subScriber)
        {
            lock (Instance)
            {
                Instance.GetEvent<ContactsAutoCompleteItemEvent>().Subscribe(subScriber);
            }
        }
        public void Unsubscribe(Action<ContactsAutoCompleteItemEventValue> subScriber)
        {
            lock (Instance)
            {
                Instance.GetEvent<ContactsAutoCompleteItemEvent>().Unsubscribe(subScriber);
            }
        }
    }

    public class ContactsAutoCompleteItemEvent : PubSubEvent<ContactsAutoCompleteItemEventValue>
    {
    }

    public class ContactsAutoCompleteItemEventValue
    {
        public ContactsAutoCompleteItemType EventType { get; private set; }

        public ContactsAutoCompleteItemsCache Cache { get; private set; }

        /// <summary>
        /// This constructor leaves Cache null. Only the two-argument form, used by
        /// NotifyUpdateCache, sets it.
        /// </summary>
        public ContactsAutoCompleteItemEventValue(ContactsAutoCompleteItemType type)
        {
            EventType = type;
        }

        public ContactsAutoCompleteItemEventValue(ContactsAutoCompleteItemType type, ContactsAutoCompleteItemsCache cache)
        {
            EventType = type;
            Cache = cache;
        }
    }
}
