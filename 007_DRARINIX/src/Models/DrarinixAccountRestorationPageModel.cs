/*
 * Restores the device's mail accounts by reprovisioning the primary account according to its
 * protocol, then tidying up the other accounts. RestoreAccountsAsync chooses the MIMAP or IMAP
 * restore path, and stops early if that step fails. Otherwise it archives one secondary MIMAP
 * account and deletes secondary IMAP accounts after moving their local messages. It merges the
 * outcomes into a single (success, message) pair and, on success, calls the recoverer. A
 * subscription to the MIMAP setting service stays in a shared disposable until Dispose, and the
 * _disposed flag silences its callback after that.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data.Models;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Resources;
using DRARINIX.Account;
using DRARINIX.Common.Account;
using DRARINIX.Dependency;
using DRARINIX.ImapProvisioning;
using DRARINIX.ImapProvisioning.Models;
using ProvisioningResponseCode = DRARINIX.ImapProvisioning.ResponseCode;
using DRARINIX.Provisioning;
using DRARINIX.Resources;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Models
{
    public class DrarinixAccountRestorationPageModel : IDrarinixAccountRestorationPageModel, IDisposable
    {
        /// <summary>
        /// Set by Dispose and read by the MIMAP event callback, so events that arrive after
        /// disposal are dropped.
        /// </summary>
        private bool _disposed;
        private IDeviceInformationUtil DeviceInformationUtil { get; }
        private IMimapSettingService MimapSettingService { get; }
        private IProvisioningClient ImapProvisioningClient { get; }
        private IAccountMigration AccountMigration { get; }
        private AccountManager AccountManager { get; }
        private IAccountRecoverer AccountRecoverer { get; }
        /// <summary>
        /// Holds the MIMAP event subscriptions created during restoration, which are released
        /// together in Dispose.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public DrarinixAccountRestorationPageModel()
        {
            // Resolves collaborators from the global container, but builds the provisioning
            // client, migration and account manager directly.
            this.DeviceInformationUtil = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            this.MimapSettingService = DependencyManager.Instance.Container.Resolve<IMimapSettingService>();
            this.ImapProvisioningClient = new ProvisioningClient(null);
            this.AccountMigration = new AccountMigration();
            this.AccountManager = new AccountManager();
            this.AccountRecoverer = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IAccountRecoverer>();
        }

        /// <summary>
        /// Takes every collaborator as a parameter, so code inside the assembly can supply its own
        /// implementations.
        /// </summary>
        internal DrarinixAccountRestorationPageModel(
            IDeviceInformationUtil deviceInfo,
            IMimapSettingService mimapSetting,
            IProvisioningClient provisioningClient,
            IAccountMigration accountMigration,
            AccountManager accountManager,
            IAccountRecoverer accountRecoverer)
        {
            this.DeviceInformationUtil = deviceInfo;
            this.MimapSettingService = mimapSetting;
            this.ImapProvisioningClient = provisioningClient;
            this.AccountMigration = accountMigration;
            this.AccountManager = accountManager;
            this.AccountRecoverer = accountRecoverer;
        }

        /// <summary>
        /// 復旧処理を実行する
        /// </summary>
        /// <returns>tuple (isSuccess, message)</returns>
        public async Task<(bool, string)> RestoreAccountsAsync()
        {
            var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(AccountManager);
            (bool isSuccess, string message) result;
            // A missing primary account, or one with any other protocol, counts as success, so the
            // cleanup steps below still run.
            if (primaryAccount == null)
            {
                result = (true, "アカウントがありません。");
            }
            else if (primaryAccount.ProtocolType == ProtocolType.MIMAP)
            {
                result = await RestoreMimapAccountAsync(primaryAccount);
            }
            else if (primaryAccount.ProtocolType == ProtocolType.IMAP)
            {
                result = await RestoreImapAccountAsync(primaryAccount);
            }
            else
            {
                result = (true, "アカウントがありません。");
            }
            // If the primary restore fails, the secondary accounts are left unchanged and the
            // recoverer is not called.
            if (!result.isSuccess) return result;

            var accounts = await AccountManager.GetAllAccountAsync();
            // Archiving is considered only with two or more accounts, and only the first MIMAP
            // account in the list other than the primary is archived.
            if (accounts.Count >= 2)
            {
                var subMimapAccount = accounts.FirstOrDefault(a => a.AccountId != primaryAccount.AccountId && a.ProtocolType == ProtocolType.MIMAP);
                if (subMimapAccount != null)
                {
                    await SetAccountArchiveAsync(subMimapAccount);
                }
            }

            // Every non-primary IMAP account is collected for deletion, unlike MIMAP, where at
            // most one account is archived.
            var subImapAccounts = accounts
                .Where(a => a.AccountId != primaryAccount.AccountId && a.ProtocolType == ProtocolType.IMAP)
                .ToList();
            if (subImapAccounts.Any())
            {
                var subRet = await DeleteSubAccountsAsync(subImapAccounts);
                //ここはAllがTrueが条件ってのもどうかと思わなくもない。
                result = CombineResult(result, subRet);
            }

            // Only a fully successful run reaches the recoverer.
            if (result.Item1) CompleteAccountRestoration();
            return result;
        }

        private Task<(bool isSuccess, string message)> RestoreMimapAccountAsync(IAccount account)
        {
            // Turns the event-driven MIMAP setting flow into an awaitable task, which completes
            // with the first result event.
            var tcs = new TaskCompletionSource<(bool, string)>();
            this.MimapSettingService.Subscribe(ev =>
            {
                if (this._disposed) return;
                switch (ev.Type)
                {
                    case MimapSettingEventType.Finished:
                        // Blocks the callback until the account migration finishes, so the task
                        // completes only after the account has been written. The primary account
                        // is fetched again here, and the account argument is not used.
                        TaskUtil.RunSync(async () =>
                        {
                            var primary = await DrarinixAccountManager.GetPrimaryAccountAsync(this.AccountManager);
                            await this.AccountMigration.CreateOrUpdateMimapAccountAsync(primary, ev.Account);
                        });
                        // TrySetResult makes any later events harmless once the task has a result.
                        tcs.TrySetResult((true, null));
                        break;
                    case MimapSettingEventType.NoUim:
                        tcs.TrySetResult((false, DrarinixResources.ErrorNoUim));
                        break;
                    case MimapSettingEventType.PermissionDenial:
                        tcs.TrySetResult((false, AppResources.PermissionDeniedForPhone));
                        break;
                    default:
                        tcs.TrySetResult((false, null));
                        break;
                }
            }).AddTo(this.Disposable);

            // The subscription is set up before starting, so an event raised at once by
            // StartProvSetting is still seen.
            this.MimapSettingService.StartProvSetting();
            return tcs.Task;
        }

        private async Task<(bool isSuccess, string message)> RestoreImapAccountAsync(IAccount account)
        {
            var lineNumber = this.DeviceInformationUtil.GetLine1Number();
            // Without a phone line number, no provisioning request is sent and the same no-UIM
            // error as the MIMAP path is returned.
            if (string.IsNullOrEmpty(lineNumber)) return (false, DrarinixResources.ErrorNoUim);
            ProvisioningResponse<SettingResponse> response = await this.ImapProvisioningClient.ExecutePostMailUseSettingAsync(lineNumber);
            if (response.ResponseCode == ProvisioningResponseCode.Success)
            {
                await this.AccountMigration.UpdateImapAccountAsync(account, response.Response);
                var msg = string.Format(DrarinixResources.ProvDoneMessage, response.Response.MailAddr);
                return (true, msg);
            }

            // If the response has a body, the message includes the numeric response code; with no
            // body, the offline message is used.
            var m = response.Response != null
                ? string.Format(DrarinixResources.ProvErrorWithErrorCode, (int)response.ResponseCode)
                : DrarinixResources.ProvErrorOffline;
            return (false, m);
        }

        private async Task SetAccountArchiveAsync(IAccount account)
        {
            // Copies the account into an editable form and changes only its protocol to Archive
            // before saving it.
            var archiveAccount = new EditableAccount(account);
            archiveAccount.ProtocolType = ProtocolType.Archive;
            await AccountManager.UpdateAccountAsync(archiveAccount);
        }

        private async Task<(bool isSuccess, string message)> DeleteSubAccountsAsync(
            IList<IAccount> subAccounts)
        {
            // Deletes one account at a time and stops at the first failure, so accounts deleted
            // before it stay deleted.
            foreach (var acc in subAccounts)
            {
                var ret = await this.DeleteSubAccountAsync(acc);
                if (!ret) return (false, AppResources.AccountDeleteResultError);
            }

            return (true, null);
        }

        private async Task<bool> DeleteSubAccountAsync(IAccount account)
        {
            var moveRet = await this.MoveLocalMessagesAsync(account);
            // An account whose messages could not be moved is kept, so its local messages are not
            // lost.
            if (!moveRet) return false;
            var rets = await AccountManager.DeleteAccountAsync(new[] { account });
            // Counts as success when the manager returns at least one entry for the deletion.
            return rets.Any();
        }

        private Task<bool> MoveLocalMessagesAsync(IAccount account)
        {
            // Note: let's stand a policy "Don't need to keep local MessageLogs"
            var accountDeletionHelper = new AccountDeletionHelper(new CommonDataStore(), this.AccountManager);
            // A new helper is built on every call, using a fresh CommonDataStore and the shared
            // account manager.
            return accountDeletionHelper.MoveLocalMessageToPrimaryAccountAsync(account);
        }

        internal static (bool, string) CombineResult(params (bool isSuccess, string message)[] results)
        {
            // For example, (true, "A") and (false, null) give (false, "A"), and (true, "A") and
            // (true, "B") give (true, "A\n\nB"). Null messages are skipped, so when all messages
            // are null the message is an empty string, not null.
            var isSuccess = results.All(r => r.isSuccess);
            var message = string.Join("\n\n", results.Select(r => r.message).Where(msg => msg != null));
            return (isSuccess, message);
        }

        private void CompleteAccountRestoration()
        {
            // Passes false to SetIsRecovered once restoration has completed.
            this.AccountRecoverer.SetIsRecovered(false);
        }

        #region IDisposable Support

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing, and the flag is set before the disposables are released.
            if (this._disposed) return;

            this._disposed = true;
            if (disposing)
            {
                // Only an explicit Dispose releases the subscriptions; the finalizer passes false
                // and leaves managed objects alone.
                this.Disposable.Dispose();
            }
        }


        ~DrarinixAccountRestorationPageModel()
        {
            // Runs only if Dispose was never called, because Dispose suppresses finalization.
            this.Dispose(false);
        }

        #endregion
    }
}
