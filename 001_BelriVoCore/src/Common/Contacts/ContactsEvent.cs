/*
 * Prism pub/sub event type that carries ContactsEventValue payloads through the contacts event
 * aggregator.
 */
using Prism.Events;

namespace BelriVo.Core.Common.Contacts
{
    public class ContactsEvent : PubSubEvent<ContactsEventValue>
    {
    }
}
