/*
 * Forwards a contact's name, address and phone to whatever IContactAddition the shared dependency
 * container resolves at each call.
 */
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Common.Contacts {
    public class ContactAdder {
        public void AddContact(string name, string address, string phone) {
            DependencyManager.Instance.Container
                .Resolve<IContactAddition>()
                .AddContact(name, address, phone);
        }
    }
}
