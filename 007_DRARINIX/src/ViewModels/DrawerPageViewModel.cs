/*
 * Handles side menu selections in the drawer. Depending on the item, it opens an external URL,
 * navigates within the app, asks for confirmation before an action, or hands the item to the
 * model. PageChangeAsync is the entry point and returns whether the item was handled. URLs come
 * from ISideMenuService and are opened through IDeviceWrapper. Navigation and confirmation dialogs
 * use the Prism services.
 */
using BelriVo.Core;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.Utility;
using DRARINIX.Common.Account;
using DRARINIX.Models;
using DRARINIX.Resources;
using DRARINIX.SideMenu;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DRARINIX.ViewModels
{
    public class DrawerPageViewModel : BelriVo.Core.UI.ViewModels.DrawerPageViewModel
    {
        /// <summary>
        /// Supplies the target URLs for the items that open external pages.
        /// </summary>
        readonly ISideMenuService _sideMenuService;
        readonly IPageDialogService _dialogService;
        /// <summary>
        /// Opens URIs outside the app; supplied through the constructor so another wrapper can be
        /// used in its place.
        /// </summary>
        private readonly IDeviceWrapper _deviceWrapper;

        /// <summary>
        /// The public constructor wires in a fresh DeviceWrapper and delegates to the internal
        /// constructor.
        /// </summary>
        public DrawerPageViewModel(
            IDrawerPageModel model,
            ISideMenuService sideMenuService,
            IPageDialogService dialogService)
            : this(model, sideMenuService, dialogService, new DeviceWrapper())
        {
        }

        internal DrawerPageViewModel(
            IDrawerPageModel model,
            ISideMenuService sideMenuService,
            IPageDialogService dialogService,
            IDeviceWrapper deviceWrapper)
            : base(model)
        {
            _sideMenuService = sideMenuService;
            _dialogService = dialogService;
            _deviceWrapper = deviceWrapper;
        }

        public override async Task<bool> PageChangeAsync(INavigationService navigationService, DrawerItem item)
        {
            if (item == null)
            {
                return false;
            }

            // The Eula item is checked before the base class and before the null navigation check.
            // It only opens a URI, so it works even when navigationService is null.
            if(item.Id.Value == "Eula")
            {
                _deviceWrapper.OpenUri(new Uri(_sideMenuService.GetEulaUrl(new AccountManager())));
                return true;
            }

            // The base drawer view model gets the next chance. If it reports the item as handled,
            // none of the cases below run.
            if (await base.PageChangeAsync(navigationService, item))
            {
                return true;
            }

            // From here on, a null navigation service makes every remaining item return false,
            // including the items that only open a URI.
            if (navigationService == null)
            {
                return false;
            }

            switch (item.Id.Value)
            {
                case "AddressChangeAndFilterSetting":
                    await NavigateToWebSettingPageAsync(navigationService, new AccountManager());
                    return true;
                case "AddressPortabilityMenu":
                    _deviceWrapper.OpenUri(new Uri(_sideMenuService.GetMyPageUrl()));
                    return true;
                case "Introduction":
                    // The try covers both building the Uri and opening it. The Introduction
                    // notification count is reset to 0 only after the open succeeds. Any exception
                    // shows the no-app notification and reports the item as not handled.
                    try
                    {
                        _deviceWrapper.OpenUri(new Uri(_sideMenuService.GetIntroductionUrl()));
                        Model.UpdateNotificationCount("Introduction", 0);
                    }
                    catch
                    {
                        QLMessage.Show(AppResources.NotificationNoAppFound);
                        return false;
                    }
                    return true;
                case "OperationGuide":
                    try
                    {
                        _deviceWrapper.OpenUri(new Uri(_sideMenuService.GetOperationGuideUrl()));
                    }
                    catch
                    {
                        QLMessage.Show(AppResources.NotificationNoAppFound);
                        return false;
                    }
                    return true;
                case "Faq":
                    try
                    {
                        _deviceWrapper.OpenUri(new Uri(_sideMenuService.GetFaqUrl()));
                    }
                    catch
                    {
                        QLMessage.Show(AppResources.NotificationNoAppFound);
                        return false;
                    }
                    return true;
                case "LatestApp":
                    try
                    {
                        _deviceWrapper.OpenUri(new Uri(_sideMenuService.GetLatestAppUrl()));
                    }
                    catch
                    {
                        QLMessage.Show(AppResources.NotificationNoAppFound);
                        return false;
                    }
                    return true;
                case "EmailInfo":
                    await navigationService.NavigateAsync("MailInformationPage");
                    return true;
                case "SyncSetting":
                    await navigationService.NavigateAsync("AccountSyncSettingPage");
                    return true;
                case "Redistribution":
                    // Starts the confirm-and-distribute flow; the item is reported as handled
                    // immediately.
                    RedistributeAsync();
                    return true;
                case "AddressPortability":
                    await navigationService.NavigateAsync("AddressPortabilityExplanationPage");
                    return true;
                default:
                    // Unknown ids go to the app's own DrawerPageModel. If Model is some other
                    // type, the cast yields null and the result is false.
                    return (Model as Models.DrawerPageModel)?.ActSideMenuItem(item.Model) ?? false;
            }
        }

        /// <summary>
        /// Looks up the primary account and asks the user to confirm before opening the web setting
        /// page. The account's mail address is shown in the message; if there is no primary
        /// account, String.Format fills that slot with an empty string. Cancelling the alert means
        /// no navigation happens.
        /// </summary>
        internal async Task NavigateToWebSettingPageAsync(INavigationService navigationService, AccountManager accountManagher)
        {
            var account = await DrarinixAccountManager.GetPrimaryAccountAsync(accountManagher);
            var message = String.Format(DrarinixResources.WebSettingConfirmMessage, account?.MailAddress);
            var result = await _dialogService.DisplayAlertAsync(null, message, AppResources.OK, AppResources.Cancel);

            if (result)
            {
                await navigationService.NavigateAsync("DrarinixWebSettingPage");
            }
        }

        internal async Task NavigateToAddressPortabilitySettingPageAsync(INavigationService navigationService)
        {
            await navigationService.NavigateAsync("DrarinixAddressPortabilitySettingPage");
        }

        /// <summary>
        /// Asks for confirmation first, then runs message distribution behind a progress dialog
        /// that the user can cancel. If cancellation was requested, the method returns before
        /// hiding the dialog and before the completion notice is shown.
        /// </summary>
        internal async Task RedistributeAsync()
        {
            var result = await _dialogService.DisplayAlertAsync(null, DrarinixResources.ReistributionConfirmAlertMessage, AppResources.Distribute, AppResources.Cancel);
            if (!result)
            {
                return;
            }
            // The token source outlives the dialog's cancel callback for the whole distribution,
            // and it is disposed when this block ends.
            using (var cancelTokenSource = new CancellationTokenSource())
            {
                using (var dialog = new CommonProgressDialog())
                {
                    var property = new ProgressDialogProperty
                    {
                        Message = AppResources.Distributing,
                        AllowCancel = true,
                        AllowCancelOnTouchOutside = false,
                        OnCanceled = () =>
                        {
                            cancelTokenSource.Cancel();
                        }
                    };
                    dialog.ShowDialog(property);
                    await Model.DistributeMessagesAsync(cancelTokenSource.Token);
                    if (cancelTokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                    dialog.HideDialog();

                    QLMessage.Show(AppResources.NotifyDistoributeDone);
                }
            }
        }
    }
}
