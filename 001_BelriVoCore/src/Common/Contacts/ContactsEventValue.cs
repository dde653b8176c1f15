/*
 * Carries the kind of contacts event and, optionally, the cache it concerns. The one-argument
 * constructor leaves Cache null.
 */
namespace BelriVo.Core.Common.Contacts
{
    public class ContactsEventValue
    {
        public ContactsEventType EventType { get; private set; }
        public ContactsCache Cache { get; private set; }

        public ContactsEventValue(ContactsEventType type)
        {
            EventType = type;
        }

        public ContactsEventValue(ContactsEventType type, ContactsCache contactsCache)
        {
            EventType = type;
            Cache = contactsCache;
        }
    }
}
