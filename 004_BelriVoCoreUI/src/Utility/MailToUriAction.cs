/*
 * Action for mailto URIs. It shows a sheet titled with the address, or with a title given through
 * SetTitle. The sheet offers cancel, compose a new mail, add a contact, or copy. Value is the URI
 * text with "mailto:" removed. Composing builds new-mail parameters, sets the to-list to the
 * address, then navigates to "MailComposerPage".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Utility
{
    // 根本部分を変えたくはないのでこっちに実装
    public class MailToUriAction : UriAction
    {
        /// <summary>
        /// Null until SetTitle is called; while null, Title falls back to Value, and SetTitle(null)
        /// restores that fallback.
        /// </summary>
        string _title;
        public override string Title =>
            _title ?? Value;

        public override string Value =>
            Uri.ToString().Replace(Uri.Scheme + ":", "");

        public MailToUriAction(Uri uri)
            : base(uri)
        {
        }

        public void SetTitle(string title)
        {
            _title = title;
        }

        protected override IActionSheetButton[] CreateButtons(INavigationService navigationService)
        {
            // Each lambda reads Value when its button is tapped, not when the sheet is built.
            return new[]
            {
                ActionSheetButton.CreateCancelButton(AppResources.Cancel, () => { }),
                ActionSheetButton.CreateButton(AppResources.AddressActionCreateMessage, async () => await ComposeMessageWithAddress(navigationService, new[] { Value })),
                ActionSheetButton.CreateButton(AppResources.AddressActionAddContact, () => AddContact(Value)),
                ActionSheetButton.CreateButton(AppResources.AddressActionCopy, () => CopyAddressInfo(Value)),
            };
        }

        protected virtual async Task ComposeMessageWithAddress(INavigationService navigationService, IEnumerable<string> addresses)
        {
            var p = MailComposerPageViewModelHelper.GetMailComposerParameters(MailComposerType.New, null, null);
            // The addresses are copied into a list before being stored as the to-list.
            p.SetMailToListAddress(addresses.ToList());
            await navigationService.NavigateAsync("MailComposerPage", p);
        }


        protected internal virtual void AddContact(string address)
        {
            var adder = new ContactAdder();
            // The address goes in the second argument with the other two null; TelUriAction passes
            // its number as the third argument instead.
            adder.AddContact(null, address, null);
        }
    }
}
