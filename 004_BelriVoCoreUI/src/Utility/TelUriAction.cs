/*
 * Action for tel URIs. It shows a sheet titled with the number, since Title defaults to Value, and
 * offers cancel, call, add as contact, or copy. Value is the URI text with "tel:" removed.
 */
using System;
using BelriVo.Core.Common.Contacts;
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Utility
{
    // 根本部分を変えたくはないのでこっちに実装
    public class TelUriAction : UriAction
    {
        /// <summary>
        /// Example: "tel:12345" gives "12345"; every occurrence of "tel:" is removed, not only the
        /// prefix.
        /// </summary>
        public override string Value => Uri.ToString().Replace(Uri.Scheme + ":", "");

        public TelUriAction(Uri uri)
            : base(uri)
        {
        }

        protected override IActionSheetButton[] CreateButtons(INavigationService navigationService)
        {
            return new[]
            {
                ActionSheetButton.CreateCancelButton(AppResources.Cancel, () => { }),
                ActionSheetButton.CreateButton(AppResources.PhoneActionCall, () => CallPhone(Value)),
                ActionSheetButton.CreateButton(AppResources.AddressActionAddContact, () => AddContact(Value)),
                ActionSheetButton.CreateButton(AppResources.AddressActionCopy, () => CopyAddressInfo(Value)),
            };
        }

        protected internal virtual void AddContact(string phoneNumber)
        {
            var adder = new ContactAdder();
            // The number goes in the third argument, with the first two null.
            adder.AddContact(null , null, phoneNumber);

        }
    }
}
