/*
 * Extends the shared mail detail view model with app-specific menus. One is an action sheet
 * offering copy-edit and save, plus junk reporting when the model allows it. The others handle
 * sender and recipient taps: each turns the address into a mailto URI and hands it to an
 * app-specific action sheet. The dialog service from construction is kept in a field for the
 * address actions, while the menu and spam-report methods take the service as an argument.
 */
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DRARINIX.Resources;
using DRARINIX.Utility;

namespace DRARINIX.ViewModels
{
    public class MailDetailPageViewModel : BelriVo.Core.UI.ViewModels.MailDetailPageViewModel, IMailDetailPageViewModel
    {
        private const string LOG_TAG = "MailDetailPageViewModel";

        /// <summary>
        /// Set only by the two full constructors and stays null after the parameterless one; the
        /// sender and address actions pass it on.
        /// </summary>
        private IPageDialogService _pageDialogService;

        public MailDetailPageViewModel() : base()
        {
        }

        public MailDetailPageViewModel(INavigationService navigationService
            , IPageDialogService pageDialogService
            , IMailDetailPageModel model
            , IMailDetailCarouselPageViewModel mailDetailCarouselPageViewModel) : base(navigationService, pageDialogService, model, mailDetailCarouselPageViewModel)
        {
            _pageDialogService = pageDialogService;
        }

        public MailDetailPageViewModel(INavigationService navigationService
            , IPageDialogService pageDialogService
            , IMailDetailPageModel model) : base(navigationService, pageDialogService, model)
        {
            _pageDialogService = pageDialogService;
        }

        /// <summary>
        /// Builds the buttons in the order copy-edit, save, cancel, and appends the spam button
        /// last only when the model says junk reporting is possible; the sheet is shown with no
        /// title.
        /// </summary>
        public void ShowOthersMenuDialog(IPageDialogService pageDialogService)
        {
            List<IActionSheetButton> buttons = new List<IActionSheetButton>();
            buttons.Add(ActionSheetButton.CreateButton(BelriVo.Core.UI.Resources.AppResources.MailDetailCopyEditMenu, () => CreateMailCopyEdit()));
            buttons.Add(ActionSheetButton.CreateButton(DrarinixResources.MailDetailPageSaveMail, async () => await SaveMail()));
            buttons.Add(ActionSheetButton.CreateCancelButton(BelriVo.Core.UI.Resources.AppResources.Cancel,() => {}));
            if (Model.CanReportJunkMessage())
            {
                buttons.Add(ActionSheetButton.CreateButton(DrarinixResources.MailDetailPageSpamMail, async () => await ShowConfirmSpamReportDialog(pageDialogService)));
            }
            pageDialogService.DisplayActionSheetAsync(null, buttons.ToArray());

        }

        /// <summary>
        /// Asks for confirmation; on OK the junk report goes through the model before the mail is
        /// deleted, and on cancel nothing changes.
        /// </summary>
        public async Task ShowConfirmSpamReportDialog(IPageDialogService pageDialogService)
        {
            var result = await pageDialogService.DisplayAlertAsync("", DrarinixResources.ReportSpamMailCheck, BelriVo.Core.UI.Resources.AppResources.OK, BelriVo.Core.UI.Resources.AppResources.Cancel);
            if (result)
            {
                Model.ReportJunkMessage();
                await DeleteMail();
            }
        }

        protected override async Task SenderAction(IAddress address)
        {
            if (address == null)
            {
                return;
            }

            Uri uri;
            // Prefixing mailto: gives an absolute URI for the address; a null address or one that
            // fails to parse ends the tap silently with no sheet.
            if (!Uri.TryCreate("mailto:" + address.Address, UriKind.Absolute, out uri))
            {
                return;
            }

            var sia = new DrarinixSenderAction(FromDisplayName.Value, address.Address, uri);
            await sia.ShowActionSheetAsync(NavigationService, _pageDialogService);
        }

        protected override async Task AddressAction(IAddress address)
        {
            if (address == null)
            {
                return;
            }

            Uri uri;
            if (!Uri.TryCreate("mailto:" + address.Address, UriKind.Absolute, out uri))
            {
                return;
            }

            // The flag sent with the URI tells the action whether the current account uses IMAP4.
            await new DrarinixMailToUriAction(
                uri,
                Model.Account.ProtocolType == ProtocolType.Imap4).ShowActionSheetAsync(NavigationService, _pageDialogService);
        }
    }
}
