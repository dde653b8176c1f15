/*
 * Backs a form for an M-IMAP account whose user name, mail address, password, server address and
 * SSL switch are bound through reactive properties. On construction it loads any existing M-IMAP
 * account in the background and copies its values into the form. The OK command requires all four
 * text fields to be filled. It then creates an account when none exists, or updates the existing
 * one after the user agrees to overwrite it, and navigates to the account list only on a non-null
 * result. Send and receive settings come from the same fields, so one server, user name and
 * password serve both directions.
 */
using BelriVo.Core;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI;
using BelriVo.Core.UI.ViewModels;
using Prism;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using DRARINIX.Models;

namespace DRARINIX.ViewModels
{
    public class MimapAccountCreatePageViewModel : CustomNavigationViewModelBase
    {
        private const string LOG_TAG = nameof(MimapAccountCreatePageViewModel);

        /// <summary>
        /// Every account lookup, creation and update in this view model goes through this model.
        /// </summary>
        private IMimapAccountCreatePageModel _model { get; }
        private INavigationHandler _navigationHandler;
        private IPageDialogService _dialogService;

        public ReactiveProperty<string> Account { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> Address { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> MimapPassWord { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> MimapServerAddress { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> UseSsl { get; } = new ReactiveProperty<bool>();



        public DelegateCommand OkCommand { get; }

        /// <summary>
        /// Kept by the linker only when the type itself is kept; this constructor leaves the model,
        /// handler and command unset.
        /// </summary>
        [Xamarin.Forms.Internals.Preserve(Conditional = true)]
        public MimapAccountCreatePageViewModel()
        {
        }

        public MimapAccountCreatePageViewModel(
            INavigationService navigationService
            , INavigationHandler navigationHandler
            , IPageDialogService dialogService
            , IMimapAccountCreatePageModel model) : base(navigationService)
        {
            _navigationHandler = navigationHandler;
            _dialogService = dialogService;
            _model = model;

            OkCommand = new DelegateCommand(async () => await OkClicked());

            // Must come after the model is assigned, because Init queries the model for the
            // existing account.
            Init();
        }

        private void Init()
        {
            // Not awaited, so the constructor returns before the fields are filled; when no
            // account exists the form stays empty.
            Task.Run(async () =>
            {
                var account = await GetMimapAccount();
                if (account != null)
                {
                    Account.Value = account.ReceiveUserName;
                    Address.Value = account.MailAddress;
                    MimapPassWord.Value = account.ReceivePassword;
                    MimapServerAddress.Value = account.ReceiveServerAddress;
                    // The switch shows as on for any receive security other than None.
                    UseSsl.Value = account.ReceiveSecurity != AccountSecureSocketOptions.None;
                }
            });
        }

        public Task<IAccount> CreateAccount(IAccount account)
        {
            return _model.CreateAccount(account);
        }

        public Task<IAccount> GetMimapAccount()
        {
            return _model.GetMimapAccount();
        }

        private async Task OkClicked()
        {
            // Null covers an empty field, a declined overwrite or a null from the model, and in
            // each case the page stays open with no message.
            if (await CreateOrUpdateAccount() == null)
            {
                return;
            }
            await _navigationHandler.GotoNextPageAsync(LaunchAction.AccountList, NavigationService);
        }

        private async Task<IAccount> CreateOrUpdateAccount()
        {
            // Any empty text field stops the flow here, before the model is queried.
            if (string.IsNullOrEmpty(Account.Value) ||
                string.IsNullOrEmpty(Address.Value) ||
                string.IsNullOrEmpty(MimapPassWord.Value) ||
                string.IsNullOrEmpty(MimapServerAddress.Value))
            {
                return null;
            }

            var mimapAccont = await _model.GetMimapAccount();
            if (mimapAccont == null)
            {
                return await CreateAccount();
            }

            // Shown only when an M-IMAP account already exists; Yes overwrites it and No returns
            // null.
            var result = await _dialogService.DisplayAlertAsync("", "M-IMAPアカウントが既に存在しています。上書きしますか？", "はい", "いいえ");
            if (result)
            {
                return await UpdateAccount(mimapAccont);
            }
            else
            {
                return null;
            }
        }

        private Task<IAccount> CreateAccount()
        {
            var ab = new AccountBuilder();

            ab.ProtocolType(ProtocolType.Mimap);
            ab.MailAddress(Address.Value);
            ab.ReceiveUserName(Account.Value);
            ab.ReceivePassword(MimapPassWord.Value);
            ab.SendUserName(Account.Value);
            ab.SendPassword(MimapPassWord.Value);
            ab.SendServerAddress(MimapServerAddress.Value);
            ab.ReceiveServerAddress(MimapServerAddress.Value);
            ab.ServiceType(AccountServiceType.DRARINIX);
            // The switch chooses between SSL on connect and no security, and the same choice is
            // applied to sending and receiving.
            var sslOption = UseSsl.Value ? AccountSecureSocketOptions.SslOnConnect : AccountSecureSocketOptions.None;
            ab.SendSecurity(sslOption).ReceiveSecurity(sslOption);

            return _model.CreateAccount(ab.Build());
        }

        private async Task<IAccount> UpdateAccount(IAccount account)
        {
            // Compared before the copy is overwritten so the model learns whether the receive user
            // name changed; an unchanged name such as the same stored value gives false.
            var IsReceiveUserNameModified = !string.Equals(account.ReceiveUserName, Account.Value);
            var editableAccount = new EditableAccount(account);
            editableAccount.MailAddress = Address.Value;
            editableAccount.ReceiveUserName = Account.Value;
            editableAccount.ReceivePassword = MimapPassWord.Value;
            editableAccount.SendUserName = Account.Value;
            editableAccount.SendPassword = MimapPassWord.Value;
            editableAccount.SendServerAddress = MimapServerAddress.Value;
            editableAccount.ReceiveServerAddress = MimapServerAddress.Value;

            return await _model.UpdateAccount(editableAccount, IsReceiveUserNameModified);
        }
    }
}
