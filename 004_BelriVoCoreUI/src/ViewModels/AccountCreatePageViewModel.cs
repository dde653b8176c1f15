/*
 * Shows the account types the model offers, grouped, and starts account creation for the one the
 * user taps. The model's groups are wrapped in AccountGroupViewModel instances, and a tapped
 * item's model is passed to ExecuteItem, which branches on its type string. IMAP opens a separate
 * page with the item's parameter. Gmail runs an OAuth2 sign-in and then registration on a
 * background task behind a loading indicator, and hands off to the navigation handler on success.
 * Disposal releases the collection subscription and each group wrapper.
 */
using System.Threading.Tasks;
using BelriVo.Core.Common.OAuth2;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using DLToolkit.Forms.Controls;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace BelriVo.Core.UI.ViewModels
{
    public class AccountCreatePageViewModel : CustomNavigationViewModelBase
    {
        private const string LogTag = "AccountCreatePageModel";

        private IAccountCreatePageModel _model;
        private IPageDialogService _dialogService;
        private INavigationHandler _navigationHandler;

        public ReadOnlyReactiveCollection<AccountGroupViewModel> AccountGroups { get; }
        public Command<AccountItemViewModel> ExecuteItemCommand { get; }

        #region Disposable

        private bool _disposed { get; set; } = false;
        private CompositeDisposable _disposable { get; } = new CompositeDisposable();

        #endregion

        public AccountCreatePageViewModel(INavigationService navigationService,
                                          INavigationHandler navigationHandler,
                                          IPageDialogService dialogService,
                                          IAccountCreatePageModel model) :
                                          base(navigationService)
        {
            _model = model;
            _navigationHandler = navigationHandler;
            _dialogService = dialogService;

			// The wrapper collection follows additions and removals in the model's collection; it
			// is added to _disposable so that Dispose stops that tracking.
			AccountGroups = _model.AccountGroups.
				 ToReadOnlyReactiveCollection(m => new AccountGroupViewModel(m)).
                 AddTo(_disposable);

            // The async lambda becomes async void, so the command does not wait for ExecuteItem to
            // finish.
            ExecuteItemCommand = new Command<AccountItemViewModel>(async arg =>
            {
                await ExecuteItem(arg.Model);
            });
        }

        protected virtual async Task ExecuteItem(AccountItemModel item)
        {
            // Type strings are matched exactly and case-sensitively; for example "imap" falls
            // through to the default alert.
            switch (item.Type)
            {
                case "Imap":
					await GetNavigationService().NavigateAsync("ImapAccountCreatePage", item.Parameter);
					break;
                case "Gmail":
                    // Gmail accounts are registered under the "gmail.com" domain, which is passed
                    // through to the model.
                    await RegisterAccountByOAuth2(OAuth2ServiceConstants.Gmail, "gmail.com");
                    break;
                default:
                    await _dialogService.DisplayAlertAsync("", "未実装です。", AppResources.OK);
                    break;
            }
        }

        protected internal async Task RegisterAccountByOAuth2(string serviceType, string domain)
        {
            // The model returns the client, the login result and an optional message together, and
            // the message is shown before the result is checked.
            var (oAuth2Client, loginResult, message) = await _model.AuthenticateByOAuth2(serviceType);

            if (message != null)
            {
                await _dialogService.DisplayAlertAsync(null, message, AppResources.OK);
            }

            // Any code other than Success ends the flow here, after any message has already been
            // displayed.
            if (loginResult.ResultCode != OAuth2ResponseCode.Success)
            {
                return;
            }

            var isRegistered = false;
            string errorMessage = null;

            // The using scope keeps the loading indicator up only while registration runs, so it
            // is gone before navigation or the error alert.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading(AppResources.CheckingConnection))
            {
                (isRegistered, errorMessage) = await Task.Run(async () =>
                {
                    return await _model.RegisterAccountByOAuth2(oAuth2Client, loginResult, serviceType, domain);
                });
            }

            // A failed registration with a null errorMessage ends silently, with no alert.
            if (isRegistered)
            {
                await _navigationHandler.GotoNextPageAsync(LaunchAction.CreateAccount, GetNavigationService());
            }
            else if (errorMessage != null)
            {
                await _dialogService.DisplayAlertAsync(null, errorMessage, AppResources.OK);
            }
        }

        #region Disposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag turns repeated calls into no-ops, and the finalizer path (disposing
        /// false) touches no managed objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();

                // Each group wrapper is disposed after the collection has stopped tracking the
                // model.
                foreach (var item in AccountGroups)
                {
                    item.Dispose();
                }
            }
        }
        ~AccountCreatePageViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}
