/*
 * Backs a page for entering IMAP receive and SMTP send settings, either to create a new account or
 * to overwrite one already loaded. On construction a background task asks the model for an
 * existing IMAP account and, if one comes back, keeps it as BaseAccount and fills the bound
 * properties from it. OkCommand checks the fields and builds a new account through AccountBuilder,
 * while UpdateCommand asks the user to confirm and then edits BaseAccount's settings. Each of
 * these goes on to the next page only when the model returns an account, and SkipCommand goes on
 * directly.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Xamarin.Forms.Internals;

namespace BelriVo.Core.UI.ViewModels
{
    public class ImapAccountCreatePageViewModel : CustomNavigationViewModelBase
    {
        private const string LOG_TAG = nameof(ImapAccountCreatePageViewModel);

        /// <summary>
        /// Page model that loads, creates and updates accounts; only the injecting constructor sets
        /// it, so it stays null on an instance made by the parameterless one.
        /// </summary>
        private IImapAccountCreatePageModel _model {get;}
        private INavigationHandler _navigationHandler;
        private IPageDialogService _dialogService;

        public DelegateCommand OkCommand     {get;}
        public DelegateCommand UpdateCommand {get;}
        public DelegateCommand SkipCommand   {get;}

        /// <summary>
        /// Set by init once the background load finishes; it stays null before that or when no
        /// account exists, and UpdateAccount does nothing while it is null.
        /// </summary>
        public IAccount BaseAccount;

        public ReactiveProperty <string> Address {get;} = new ReactiveProperty <string>();
        public ReactiveProperty <string> ImapUserName {get;} = new ReactiveProperty <string>();
        public ReactiveProperty <string> ImapPassWord {get;} = new ReactiveProperty <string>();
        public ReactiveProperty <string> ImapServerAddress {get;} = new ReactiveProperty <string>();
        /// <summary>
        /// Ports are held as text for binding and are parsed with int.Parse only when an account is
        /// created or updated; text that is not a number, or is out of int range, makes that step
        /// return null.
        /// </summary>
        public ReactiveProperty <string> ImapServerPort {get;} = new ReactiveProperty <string>();
        public ReactiveProperty <string> SmtpUserName {get;} = new ReactiveProperty <string>();
        public ReactiveProperty <string> SmtpPassWord {get;} = new ReactiveProperty <string>();
        public ReactiveProperty <string> SmtpServerAddress {get;} = new ReactiveProperty <string>();
        public ReactiveProperty <string> SmtpServerPort {get;} = new ReactiveProperty <string>();
        /// <summary>
        /// Chooses the service type that CreateAccount writes; init sets it to true when the loaded
        /// account has the Drarinix_Imap type.
        /// </summary>
        public ReactiveProperty <bool>   IsDrarinixService {get;} = new ReactiveProperty <bool>();
        /// <summary>
        /// When true, CreateAccount calls the model's SetMimapAccountArchive after the empty-field
        /// check but before the ports are parsed, so the call still runs if a port later fails to
        /// parse.
        /// </summary>
        public ReactiveProperty <bool>   SetMimapAccountArchive {get;} = new ReactiveProperty <bool>();

        /// <summary>
        /// The Preserve attribute keeps this constructor for the linker; it sets no services or
        /// commands, so all three commands are null on an instance made this way.
        /// </summary>
        [Preserve(Conditional = true)]
        public ImapAccountCreatePageViewModel()
        {
        }

        public ImapAccountCreatePageViewModel(INavigationService          navigationService
                                            , INavigationHandler     navigationHandler
                                            , IImapAccountCreatePageModel model
                                            , IPageDialogService         dialogService) : base(navigationService)
        {
            _model             = model;
            _navigationHandler = navigationHandler;
            _dialogService     = dialogService;

            // Each command wraps its async method in an async lambda, so Execute returns at the
            // first await and the account that OkClicked or UpdateClicked returns is discarded.
            OkCommand = new DelegateCommand(  async () =>
                                                {
                                                    await OkClicked();
                                                }
                                     );

            UpdateCommand = new DelegateCommand(  async () =>
                                                  {
                                                      await UpdateClicked();
                                                  }
                                              );

            SkipCommand = new DelegateCommand(  async () =>
                                                {
                                                    await GotoNextPage();
                                                }
                                      );

            // The load is started but not awaited, so the constructor returns before any field is
            // filled.
            init();
        }

        private void init()
        {
            // Runs on a thread-pool thread, so the property values below are set from that thread,
            // and nothing awaits the task.
            Task.Run( async () =>
                      {
                          BaseAccount = await GetImapAccount();

                          if (BaseAccount != null)
                          {
                              Address.Value           = BaseAccount.MailAddress;
                              ImapUserName.Value      = BaseAccount.ReceiveUserName;
                              ImapPassWord.Value      = BaseAccount.ReceivePassword;
                              ImapServerAddress.Value = BaseAccount.ReceiveServerAddress;
                              // The account stores ports as numbers and the entry fields need
                              // text, so a port of 993 shows as "993".
                              ImapServerPort.Value    = BaseAccount.ReceivePort.ToString();

                              SmtpUserName.Value      = BaseAccount.SendUserName;
                              SmtpPassWord.Value      = BaseAccount.SendPassword;
                              SmtpServerAddress.Value = BaseAccount.SendServerAddress;
                              SmtpServerPort.Value    = BaseAccount.SendPort.ToString();

                              // Only the service type maps back to a flag; SetMimapAccountArchive
                              // is not read from the account.
                              IsDrarinixService.Value     = BaseAccount.ServiceType == AccountServiceType.Drarinix_Imap;
                          }
                      }
                    );
        }

        private async Task<IAccount> GetImapAccount()
        {
            return await _model.GetImapAccount();
        }

        /// <summary>
        /// Returns the new account, or null when a check, a port parse or the model's create call
        /// yields nothing; only a non-null account leads to navigation.
        /// </summary>
        private async Task<IAccount> OkClicked()
        {
            var account = await CreateAccount();

            if (account != null)
            {
                await GotoNextPage();
            }

            return account;
        }

        private async Task<IAccount> CreateAccount()
        {
            // All nine text fields must be non-null and non-empty; text made only of spaces passes
            // this check.
            if (string.IsNullOrEmpty(Address.Value)        ||
                string.IsNullOrEmpty(ImapUserName.Value)   ||
                string.IsNullOrEmpty(ImapPassWord.Value)   ||
                string.IsNullOrEmpty(ImapServerAddress.Value)  ||
                string.IsNullOrEmpty(ImapServerPort.Value) ||
                string.IsNullOrEmpty(SmtpUserName.Value)   ||
                string.IsNullOrEmpty(SmtpPassWord.Value)   ||
                string.IsNullOrEmpty(SmtpServerAddress.Value)      ||
                string.IsNullOrEmpty(SmtpServerPort.Value))
            {
                return null;
            }

            if (SetMimapAccountArchive.Value == true)
            {
                await _model.SetMimapAccountArchive();
            }

            var builder = new AccountBuilder();

            builder.ProtocolType(Core.Protocol.ProtocolType.IMAP);
            builder.MailAddress(Address.Value);
            builder.ReceiveUserName(ImapUserName.Value);
            // The account name is set to the mail address, so on a new account the two always
            // match.
            builder.AccountName(Address.Value);
            builder.ReceivePassword(ImapPassWord.Value);
            builder.SendUserName(SmtpUserName.Value);
            builder.SendPassword(SmtpPassWord.Value);
            builder.SendServerAddress(SmtpServerAddress.Value);
            builder.ReceiveServerAddress(ImapServerAddress.Value);

            try
            {
                // The send port is parsed first: "abc" throws FormatException and "99999999999"
                // throws OverflowException, and either one logs its message and returns null
                // before the model is called, while "-5" parses and is passed on as it is.
                int smtpServerPort = int.Parse(SmtpServerPort.Value);
                builder.SendPort(smtpServerPort);

                int imapServerPort = int.Parse(ImapServerPort.Value);
                builder.ReceivePort(imapServerPort);
            }
            #pragma warning disable 0168
            catch (OverflowException ex)
            #pragma warning restore 0168
            {
                Logging.Logging.Error(LOG_TAG, "CreateAccount() " + ex.Message);
                return null;
            }
            #pragma warning disable 0168
            catch (FormatException ex)
            #pragma warning restore 0168
            {
                Logging.Logging.Error(LOG_TAG, "CreateAccount() " + ex.Message);
                return null;
            }

            // Any account not flagged DRARINIX is stored as Docomomail.
            if (IsDrarinixService.Value == true)
            {
                builder.ServiceType(AccountServiceType.Drarinix_Imap);
            }
            else
            {
                builder.ServiceType(AccountServiceType.DocomoMail);
            }

            // Both directions always use user name and password authentication over SSL; the page
            // has no fields for these.
            builder.SendAuthentication(AccountAuthenticationType.UserNamePassword);
            builder.SendSecurity(AccountSecureSocketOptions.SSL);

            builder.ReceiveAuthentication(AccountAuthenticationType.UserNamePassword);
            builder.ReceiveSecurity(AccountSecureSocketOptions.SSL);

            // Every account created here gets the same fixed literal as its push account id.
            builder.PushAccountId("aaafeefw");

            // The model's result is passed back unchanged, so a null from the model also stops
            // OkClicked from navigating.
            return await _model.CreateAccount(builder.Build());
        }

        private async Task<IAccount> UpdateClicked()
        {
            var account = await UpdateAccount();

            if (account != null)
            {
                await GotoNextPage();
            }

            return account;
        }

        private async Task<IAccount> UpdateAccount()
        {
            if (BaseAccount == null)
            {
                return null;
            }

            // Asks the user to confirm overwriting BaseAccount, which the message names by its
            // account name; if the user declines, null is returned before anything is edited.
            if (await _dialogService.DisplayAlertAsync("", "一番最後に追加したIMAPのアカウント「" + BaseAccount.AccountName + "」を上書きしますか？", "はい", "いいえ") == false)
            {
                return null;
            }

            // Wraps BaseAccount for editing; fields not assigned below, such as service type,
            // security and push id, are not changed here, and IsDrarinixService and
            // SetMimapAccountArchive have no effect on an update.
            var account = new EditableAccount(BaseAccount);

            account.ProtocolType          = BelriVo.Core.Protocol.ProtocolType.IMAP;
            account.MailAddress           = Address.Value;
            account.ReceiveUserName       = ImapUserName.Value;
            account.AccountName           = Address.Value;
            account.ReceivePassword       = ImapPassWord.Value;
            account.SendUserName          = SmtpUserName.Value;
            account.SendPassword          = SmtpPassWord.Value;
            account.SendServerAddress     = SmtpServerAddress.Value;
            account.ReceiveServerAddress  = ImapServerAddress.Value;
            
            // Unlike CreateAccount, no empty-field check runs before this, so an empty port string
            // fails here with FormatException and returns null, while empty text fields are passed
            // on to the model.
            try
            {
                int smtpServerPort = int.Parse(SmtpServerPort.Value);
                account.SendPort = smtpServerPort;

                int imapServerPort = int.Parse(ImapServerPort.Value);
                account.ReceivePort = imapServerPort;
            }
            #pragma warning disable 0168
            catch (OverflowException ex)
            #pragma warning restore 0168
            {
                Logging.Logging.Error(LOG_TAG, "UpdateAccount() " + ex.Message);
                return null;
            }
            #pragma warning disable 0168
            catch (FormatException ex)
            #pragma warning restore 0168
            {
                Logging.Logging.Error(LOG_TAG, "UpdateAccount() " + ex.Message);
                return null;
            }
            return await _model.UpdateAccount(account);
        }

        private async Task GotoNextPage()
        {
            // Create, update and skip all navigate with LaunchAction.CreateAccount, so this call
            // gives the handler no way to tell them apart.
            await _navigationHandler.GotoNextPageAsync(LaunchAction.CreateAccount, NavigationService);
        }
    }
}
