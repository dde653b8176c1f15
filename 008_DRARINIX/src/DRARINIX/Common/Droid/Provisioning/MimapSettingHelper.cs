/*
 * Exchanges account data with the provisioning library's content provider at ProvLibUri. After
 * provisioning it reads the first result row, and when ProvState is 0 it deletes that row. It then
 * either builds and creates a new POP account of the Mimap service type, or returns a copy of the
 * existing POP account with the new credentials. When the user ID changes, the stored MIMAP user
 * info is reset first. Before some flows, InsertMimapAccountAsync writes the existing account's
 * user ID and password to the same URI. The public overloads wrap ContentResolver; the internal
 * ones take IContentResolverWrapper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using DRARINIX.Common.Droid.Content;

namespace DRARINIX.Common.Droid.Provisioning
{
    public static class MimapSettingHelper
    {
        /// <summary>
        /// メールプロビジョニング状態 成功
        /// </summary>
        const int ProvLibStateDone = 0;

        static readonly global::Android.Net.Uri ProvLibUri = global::Android.Net.Uri.Parse("content://com.access_company.mailprov.aums/prov_result");

        /// <summary>
        /// MIMAPアカウントを作成・更新する
        /// </summary>
        /// <param name="contentResolver">コンテンツリゾルバ</param>
        /// <returns>作成・更新したアカウント、失敗時はnull</returns>
        public static async Task<IAccount> CreateOrUpdateMimapAccountAsync(ContentResolver contentResolver)
            => await CreateOrUpdateMimapAccountAsync(new ContentResolverWrapper(contentResolver));

        /// <summary>
        /// MIMAPアカウントを作成する
        /// </summary>
        /// <param name="contentResolver">コンテンツリゾルバ</param>
        /// <returns>無し</returns>
        public static async Task InsertMimapAccountAsync(ContentResolver contentResolver)
            => await InsertMimapAccountAsync(new ContentResolverWrapper(contentResolver));

        internal static async Task<IAccount> CreateMimapAccountAsync(IContentResolverWrapper contentResolver)
        {
            // A null result (no row, no cursor, or a missing column) and a state other than done
            // both stop here before anything is deleted or created.
            var accountInfo = FetchAccountInfoFromProvLib(contentResolver);
            if (accountInfo == null)
            {
                return null;
            }

            if (accountInfo.State != ProvLibStateDone)
            {
                return null;
            }

            // The result row is deleted only after success has been confirmed, so a later query
            // does not read the same credentials again.
            contentResolver.Delete(ProvLibUri,null,null);

            var builder = new AccountBuilder();
            // One user ID, password and FQDN are used for both sending and receiving; the mail
            // address also serves as the account name.
            builder.ProtocolType(BelriVo.Core.Protocol.ProtocolType.Pop)
                .MailAddress(accountInfo.MailAddress)
                .AccountName(accountInfo.MailAddress)
                .ReceiveUserName(accountInfo.UserId)
                .ReceivePassword(accountInfo.Password)
                .SendUserName(accountInfo.UserId)
                .SendPassword(accountInfo.Password)
                .SendServerAddress(accountInfo.Fqdn)
                .ReceiveServerAddress(accountInfo.Fqdn)
                .ServiceType(AccountServiceType.Mimap)
                .ReceiveSecurity(AccountSecureSocketOptions.Auto)
                .SendSecurity(AccountSecureSocketOptions.Auto);
            var account = builder.Build();

            var manager = new AccountManager();
            var createdAccount = await manager.CreateAccountAsync(account);

            return createdAccount;
        }

        internal static async Task<IAccount> CreateOrUpdateMimapAccountAsync(IContentResolverWrapper contentResolver)
        {
            var manager = new AccountManager();
            // The "MIMAP account" is the first POP account found; without one, a new account is
            // created instead.
            var mimapAccount = await GetMimapAccountAsync(manager);
            if (mimapAccount == null)
            {
                return await CreateMimapAccountAsync(contentResolver);
            }

            var accountInfo = FetchAccountInfoFromProvLib(contentResolver);
            if (accountInfo == null)
            {
                return null;
            }

            if (accountInfo.State != ProvLibStateDone)
            {
                return null;
            }

            contentResolver.Delete(ProvLibUri, null, null);

            // ユーザーIDが変わった場合はMIMAPのユーザー情報をリセットする
            if (!string.Equals(mimapAccount.ReceiveUserName, accountInfo.UserId))
            {
                // string.Equals compares ordinally. A changed user ID, or a null on only one side,
                // triggers the reset, while two nulls count as equal.
                await new BelriVo.Core.DataStore.MImapStore().ResetMImapUserInfoAsync();
            }

            // This returns an edited copy of the existing account; nothing in this method writes
            // it back through AccountManager.
            return new EditableAccount(mimapAccount) {
                MailAddress = accountInfo.MailAddress,
                AccountName = accountInfo.MailAddress,
                ReceiveUserName = accountInfo.UserId,
                ReceivePassword = accountInfo.Password,
                SendUserName = accountInfo.UserId,
                SendPassword = accountInfo.Password,
                SendServerAddress = accountInfo.Fqdn,
                ReceiveServerAddress = accountInfo.Fqdn
            };
        }

        /// <summary>
        /// MIMAP用のアカウント情報を取得する
        /// </summary>
        /// <param name="manager">アカウントマネージャ</param>
        /// <returns>
        ///   MIMAP用のアカウント情報。MIMAP用のアカウント情報が無い場合はnullを返します。
        /// </returns>
        internal static async Task<IAccount> GetMimapAccountAsync(AccountManager manager)
        {
            var list = await manager.GetAllAccountAsync();
            // When several POP accounts exist, the first one in list order is used.
            return list.FirstOrDefault(arg => arg.ProtocolType == BelriVo.Core.Protocol.ProtocolType.Pop);
        }

        /// <summary>
        /// MIMAPアカウントの情報をプロビジョニングに登録する
        /// </summary>
        /// <param name="contentResolver">コンテンツリゾルバ</param>
        /// <returns>無し</returns>
        internal static async Task InsertMimapAccountAsync(IContentResolverWrapper contentResolver)
        {
            var account = await GetMimapAccountAsync(new AccountManager());
            if (account == null)
            {
                return;
            }

            InsertAccountInfoToProvLib(contentResolver, account);
        }

        class AccountInfo
        {
            internal string MailAddress { get; set; }

            internal string UserId { get; set; }

            internal string Password { get; set; }

            internal string Fqdn { get; set; }

            internal int State { get; set; }
        }

        /// <summary>
        /// Only the first row is read. A missing column makes GetColumnIndexOrThrow throw
        /// IllegalArgumentException, which yields null, and a null or empty cursor falls through to
        /// null.
        /// </summary>
        static AccountInfo FetchAccountInfoFromProvLib(IContentResolverWrapper contentResolver)
        {
            using (var cursor = contentResolver.Query(ProvLibUri, null, null, null, null))
            {
                try
                {
                    if (cursor?.MoveToFirst() == true)
                    {
                        var mailAddress = cursor.GetString(
                            cursor.GetColumnIndexOrThrow("EmailAddress"));
                        var userId = cursor.GetString(
                            cursor.GetColumnIndexOrThrow("Imap4UserId"));
                        var password = cursor.GetString(
                            cursor.GetColumnIndexOrThrow("Imap4RadiusPwd"));
                        var fqdn = cursor.GetString(
                            cursor.GetColumnIndexOrThrow("FqdnA"));
                        var state = cursor.GetInt(
                            cursor.GetColumnIndexOrThrow("ProvState"));
                        return new AccountInfo {
                            MailAddress = mailAddress,
                            UserId = userId,
                            Password = password,
                            Fqdn = fqdn,
                            State = state,
                        };
                    }
                }
                catch (Java.Lang.IllegalArgumentException)
                {
                    return null;
                }
                finally
                {
                    // The cursor is closed on every path, including the early returns and the
                    // exception.
                    cursor?.Close();
                }
            }

            return null;
        }

        static void InsertAccountInfoToProvLib(IContentResolverWrapper contentResolver, IAccount account)
        {
            var values = new ContentValues();
            // Only the user ID and password are sent; the provider receives no address or server
            // data.
            values.Put("Imap4UserId", account.ReceiveUserName);
            values.Put("Imap4RadiusPwd", account.ReceivePassword);
            contentResolver.Insert(ProvLibUri, values);
        }
    }
}
