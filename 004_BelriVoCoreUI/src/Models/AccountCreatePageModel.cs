/*
 * Drives the add-account page: it fills a bindable list of account-type choices, runs an
 * interactive OAuth2 login, and registers an account only after live IMAP and SMTP checks succeed.
 * The OAuth2 path is two calls in order: AuthenticateByOAuth2 yields the client and login result,
 * which the caller hands to RegisterAccountByOAuth2 together with the service type and domain.
 * Registration goes through RegisterAccountIfConnectionSucceed, which runs CheckConnection and
 * then stores the account and starts its initial sync. Connection failures are not thrown to
 * callers; they come back as localized message strings, with null meaning success.
 */
using Prism.Navigation;
using Reactive.Bindings;
using System;
using System.Threading;
using System.Threading.Tasks;
using Unity;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.OAuth2;
using BelriVo.Core.Common.Protocol.Imap4;
using BelriVo.Core.Common.Protocol.Imap4.Interfaces;
using BelriVo.Core.Common.Protocol.Smtp;
using BelriVo.Core.Common.Protocol.Smtp.Interfaces;
using BelriVo.Core.Common.Provider;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;
using BelriVo.Core.Resources;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Utility;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// アカウント登録ページのModel
    /// </summary>
    public class AccountCreatePageModel : IAccountCreatePageModel
    {
        /// <summary>
        /// LogTag
        /// </summary>
        private const string LogTag = "AccountCreatePageModel";

        /// <summary>
        /// アカウント登録サービス
        /// </summary>
        public AccountManager AccountManager { get; }

        /// <summary>
        /// 同期挙動
        /// </summary>
        public ISyncBehavior SyncBehavior { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AccountCreatePageModel() : this(new AccountManager(), BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<ISyncBehavior>())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="accountManager">アカウント管理サービス</param>
        /// <param name="syncBehavior">同期挙動</param>
        protected internal AccountCreatePageModel(AccountManager accountManager, ISyncBehavior syncBehavior)
        {
            this.AccountManager = accountManager;
            this.SyncBehavior = syncBehavior;
            // Initialize runs inside the constructor, so AccountGroups is already populated when
            // the page binds to it; because CreateAccountGroups is virtual, a subclass override is
            // invoked here before the subclass constructor body has run.
            this.Initialize();
        }

        /// <summary>
        /// アカウントグループのリスト
        /// </summary>
        public ReactiveCollection<AccountGroupModel> AccountGroups { get; } = new ReactiveCollection<AccountGroupModel>();

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Clearing first makes Initialize repeatable: a second call replaces the groups
            // instead of appending duplicates.
            this.AccountGroups.Clear();
            this.AccountGroups.AddRange(this.CreateAccountGroups());
        }

        /// <summary>
        /// アカウントグループ作成
        /// </summary>
        /// <returns></returns>
        protected virtual AccountGroupModel[] CreateAccountGroups()
        {
            // One untitled group, so its header height is 0, holding two choices; the second
            // argument becomes AccountItemModel.Type for each choice.
            return new AccountGroupModel[]
            {
                new AccountGroupModel
                {
                    new AccountItemModel(AppResources.AccountCreateGmail, "Gmail"),
                    new AccountItemModel(AppResources.AccountCreateImap, "Imap"),
                }
            };
        }

        /// <summary>
        /// OAuth2認証
        /// </summary>
        /// <param name="serviceType">サービスタイプ</param>
        /// <returns>(OAuth2クライアント, logindResult, エラーメッセージ)</returns>
        public virtual async Task<(IOAuth2Client, OAuth2LoginResponse, string)> AuthenticateByOAuth2(string serviceType)
        {
            // The client is picked by serviceType from the factory container and returned to the
            // caller, so the later user-info request in RegisterAccountByOAuth2 uses this same
            // instance.
            var oAuth2Client = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<OAuth2ClientFactoryContainer>().GetOAuth2Client(serviceType);
            string oAuthErrorMessage = null;

            // アカウント登録ページから呼び出すときは常に入力画面で認証する
            OAuth2LoginResponse result = await oAuth2Client.LoginAsync();
            if (result.ResultCode != OAuth2ResponseCode.Success && result.ResultCode != OAuth2ResponseCode.Success)
            {
                Logging.Logging.Error(LogTag, $"OAuth2 Authentication flow of google account failed:{result.ErrorMessage}");
                // A failed login does not throw; the caller gets a localized message carrying an
                // error code derived from ResultCode, and oAuthErrorMessage stays null on success.
                oAuthErrorMessage = ErrorCodeUtil.CreateErrorTextWithCode(AppResources.OAuth2AuthenticatorFailedCommonMessage,
                    result.ResultCode.CreateAuthenticateErrorData());
            }

            // The client and raw result are returned even on failure, so callers check the message
            // before passing them to RegisterAccountByOAuth2, which reads tokens from the result.
            return (oAuth2Client, result, oAuthErrorMessage);
        }

        /// <summary>
        /// OAuth2認証によるアカウント登録
        /// </summary>
        /// <param name="oAuth2Client">OAuth2クライアント</param>
        /// <param name="loginResult">認証結果</param>
        /// <param name="serviceType">サービスタイプ</param>
        /// <param name="domain">ドメイン情報</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns></returns>
        public virtual async Task<(bool IsSuccess, string Message)> RegisterAccountByOAuth2(
            IOAuth2Client oAuth2Client,
            OAuth2LoginResponse loginResult,
            string serviceType,
            string domain,
            CancellationToken cancellationToken = default)
        {
            // The e-mail address comes from the provider's user-info endpoint, queried with the
            // logged-in OAuth2 account, not from user input.
            var userInfo = await oAuth2Client.RequestUserInfoAsyncTask(oAuth2Client.UserInfoUri, loginResult.OAuth2Account);
            string emailAddress = userInfo.UserInfo.Email;
            // Both tokens are read by key from the login account's properties; the access token is
            // used only for the connection checks below, while the refresh token is stored on the
            // account.
            string accessToken = loginResult.OAuth2Account.Properties["access_token"];
            string refreshToken = loginResult.OAuth2Account.Properties["refresh_token"];
            // OAuth2認証の場合、パスワードはRefresh Tokenを設定
            IAccount account = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IMessageServiceProviderResolver>()
                .Resolve(domain, ProtocolType.IMAP)
                .MailAddress(emailAddress)
                .RefreshToken(refreshToken)
                .AuthenticationType(AccountAuthenticationType.OAuth2)
                .OAuth2ServiceType(serviceType)
                .CreateAccount();

            // One-time IMAP and SMTP connection infos built from the new account plus the access
            // token just issued; both checks use the same token.
            var connectionInfo = new OnetimeOAuth2ImapConnectionInfo(account, accessToken);
            var senderConnectionInfo = new OnetimeOAuth2SmtpConnectionInfo(account, accessToken);

            var (registeredAccount, errorMessage) = await RegisterAccountIfConnectionSucceed(account, connectionInfo, senderConnectionInfo, cancellationToken);
            // Success is judged only by whether an account came back; errorMessage is null in that
            // case.
            bool registerSuccess = registeredAccount != null;

            return (registerSuccess, errorMessage);
        }

        /// <summary>
        /// コネクションチェック成功したらアカウント登録
        /// </summary>
        /// <param name="account">アカウント情報</param>
        /// <param name="imapConnectionInfo">Imapコネクション情報</param>
        /// <param name="smtpConnectionInfo">smtpコネクション情報</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        protected internal virtual async Task<(IAccount account, string errorMessage)> RegisterAccountIfConnectionSucceed(IAccount account, IBelriVoImapConnectionInfo imapConnectionInfo, IBelriVoSmtpConnectionInfo smtpConnectionInfo, CancellationToken cancellationToken = default)
        {
            // Nothing is written to AccountManager unless both the IMAP and SMTP checks pass, so a
            // failed check leaves no partly created account.
            string errorMessage = await CheckConnection(imapConnectionInfo, smtpConnectionInfo, cancellationToken);

            if (errorMessage != null)
            {
                return (null, errorMessage);
            }
            else
            {
                // The account returned by CreateAccountAsync, not the input account, is handed to
                // DoInitialSync and returned to the caller.
                var registeredAccount = await this.AccountManager.CreateAccountAsync(account);
                this.SyncBehavior.DoInitialSync(registeredAccount);

                return (registeredAccount, null);
            }
        }

        /// <summary>
        /// アカウント登録用のコネクションチェック
        /// </summary>
        /// <param name="imapConnectionInfo">imap接続情報</param>
        /// <param name="smtpConnectionInfo">smtp接続情報</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        /// <remarks>エラーの場合はnullでない文字列、成功の場合はnullを返します。</remarks>
        protected internal virtual async Task<string> CheckConnection(IBelriVoImapConnectionInfo imapConnectionInfo, IBelriVoSmtpConnectionInfo smtpConnectionInfo, CancellationToken cancellationToken = default)
        {
            // 両方のアカウント認証エラーをみたいので、smtpの処理は省略せず行う
            string imapError = await CheckImapConnection(imapConnectionInfo, cancellationToken);
            string smtpError = await CheckSmtpConnection(smtpConnectionInfo, cancellationToken);

            if (imapError != null || smtpError != null)
            {
                // Worked cases: IMAP "A" and SMTP "B" give "A\n\nB"; IMAP null and SMTP "B" give
                // "B"; IMAP "A" and SMTP null give "A\n\n", since concatenating null adds nothing.
                string imapErrorSegmentMessage = imapError == null ? "" : imapError + "\n\n";

                return imapErrorSegmentMessage + smtpError;
            }
            return null;
        }

        /// <summary>
        /// アカウント登録用のimapコネクションチェック
        /// </summary>
        /// <param name="connectionInfo">imap接続情報</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        /// <returns>エラーの場合はnullでない文字列、成功の場合はnull</returns>
        protected internal virtual Task<string> CheckImapConnection(IBelriVoImapConnectionInfo connectionInfo, CancellationToken cancellationToken = default)
        {
            // Although typed as Task, the check runs synchronously and returns an already
            // completed task; every exception, cancellation included, is turned into a message
            // instead of propagating.
            try
            {
                var separateTextStream = new SeparateTextStream("\r\n");
                // The CRLF-split protocol text is dropped by this empty handler, so the check
                // keeps no transcript.
                separateTextStream.Handler += (separatedText) => { /* do nothing */ };
                // The using block disposes the client even when Connect throws; Disconnect is
                // reached only after a successful connect.
                using (var belrivoImapClient = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IBelriVoImapFactory>().GetClient(separateTextStream))
                {
                    ImapService.Connect(belrivoImapClient, connectionInfo, cancellationToken);
                    belrivoImapClient.Disconnect(true, cancellationToken);
                }
                return Task.FromResult<string>(null);
            }
            catch (Exception ex)
            {
                Logging.Logging.Error(LogTag, $"Failed authenticating to IMAP server: {ex.Message}");

                // The platform service maps the exception to an error whose message is chosen for
                // the receive-side connection-check session.
                return Task.FromResult(BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IPlatformImapHandleExceptionService>().ConvertException(ex).GetErrorMessage(SessionType.RECEIVE_CHECK_CONNECTION));
            }
        }

        /// <summary>
        /// アカウント登録用のsmtpコネクションチェック
        /// </summary>
        /// <param name="connectionInfo">smtp接続情報</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        /// <returns>エラーの場合はnullでない文字列、成功の場合はnull</returns>
        protected internal virtual Task<string> CheckSmtpConnection(IBelriVoSmtpConnectionInfo connectionInfo, CancellationToken cancellationToken = default)
        {
            try
            {
                var separateTextStream = new SeparateTextStream("\r\n");
                separateTextStream.Handler += (separatedText) => { /* do nothing */ };
                using (var belriVoSmtpClient = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IBelriVoSmtpFactory>().GetClient(separateTextStream))
                {
                    // Same shape as the IMAP check: discarded transcript, disposal on exit, and
                    // disconnect only after a successful connect.
                    SmtpService.Connect(belriVoSmtpClient, connectionInfo, cancellationToken);
                    belriVoSmtpClient.Disconnect(true, cancellationToken);
                }
                return Task.FromResult<string>(null);
            }
            catch (Exception ex)
            {
                Logging.Logging.Error(LogTag, $"Failed authenticating to SMTP server: {ex.Message}");

                // Same conversion as the IMAP check, but through the SMTP exception service and
                // the send-side session type, so the wording differs by protocol.
                return Task.FromResult(BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IPlatformSmtpHandleExceptionService>().ConvertException(ex).GetErrorMessage(SessionType.SEND_CHECK_CONNECTION));
            }
        }

    }
}
