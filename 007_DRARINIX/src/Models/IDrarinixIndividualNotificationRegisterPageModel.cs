/*
 * Registers an address, typed into EntryAddress or taken from a picked contact, and returns the
 * created notification. That notification can then be passed on to open the system notification
 * settings.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.Common.Contacts;
using DRARINIX.Notification;
using Reactive.Bindings;

namespace DRARINIX.Models
{
    public interface IDrarinixIndividualNotificationRegisterPageModel : IDisposable
    {
        ReactiveProperty<string> EntryAddress { get; }
        Task<IIndividualNotification> RegisterAddressAsync(string entryAddress);
        void PickedContact(IContact pickedContact);
        void TransitToSystemNotificationSetting(IIndividualNotification individualNotification);
    }
}
