/*
 * Immutable result of a contact pick: the compose item key it was requested for, whether a contact
 * was chosen, and that contact.
 */
namespace BelriVo.Core.Common.Contacts
{
    public class ContactPickedResult
    {
        public string ComposeItemKey { get; }
        public bool IsPicked { get; }
        public IContact Contact { get; }

        public ContactPickedResult(string composeItemKey, bool isPicked, IContact contact)
        {
            ComposeItemKey = composeItemKey;
            IsPicked = isPicked;
            Contact = contact;
        }
    }
}
