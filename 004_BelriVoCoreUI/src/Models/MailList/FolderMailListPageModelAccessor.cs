/*
 * Backs the mail list for one folder of one account. The constructor rejects a null account or
 * folder and resolves the account's behavior once. The sync period, fetch window and old-message
 * threshold are read from that behavior's sync settings each time they are accessed. Refresh and
 * older-message requests go to the sync behavior for this account and folder, and period
 * notifications are passed on only when they name this folder. Messages are queried by account and
 * folder id, membership is a folder-id comparison, and the movable-folder list is sorted and
 * leaves out the current folder.
 */
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.AnalyticsService;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.Utility;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.UI.Models.MailList
{
    public class FolderMailListPageModelAccessor : AbstractMailListPageModelAccessor
    {
        public override string Title => FolderDisplayResolver.GetDisplayName(Account, Folder);

        /// <summary>
        /// Pull-to-refresh follows the folder's own sync flag.
        /// </summary>
        public override bool IsRefreshEnabled => Folder.IsSyncEnabled;

        public override string AnalyticsScreenName => GetAnalyticsFolderNameResolver().ResolvFolderName(Folder) + "_新着順に見る";

        internal IAccount Account { get; }

        public IFolder Folder { get; }

        public IFolderDisplayResolver FolderDisplayResolver { get; }

        public IAccountBehavior AccountBehavior { get; }

        /// <summary>
        /// Asks for the period that applies to a user-triggered sync each time it is read.
        /// </summary>
        public override int SyncPeriod => AccountBehavior.SyncActionBehavior.SyncPeriod(TriggerType.UserOperation);

        public override int FetchMessagesPeriodDays => AccountBehavior.SyncActionBehavior.FetchMessagesPeriodDays;

        public override DateTime FetchOldMessagesThresholdDate => AccountBehavior.SyncActionBehavior.FetchOldMessagesThresholdDate;

        public override string Tag { get; } = "FolderMailListPageModelAccessor";

        public FolderMailListPageModelAccessor(IAccount account, IFolder folder, IFolderDisplayResolver folderDisplayResolver)
        {
            if (account == null || folder == null)
            {
                // The exception is thrown without a parameter name, so it does not say which
                // argument was null.
                throw new ArgumentNullException();
            }

            Account = account;

            Folder = folder;
            FolderDisplayResolver = folderDisplayResolver;
            // Resolved once here and reused by the sync-setting properties and
            // GetMovableFoldersAsync.
            AccountBehavior = DependencyManager.Instance.Container
                .Resolve<IAccountBehaviorResolver>()
                .Resolve(Account);
        }

        public override void ReceiveNewMessage(CommonDataStore dataStore)
        {
            // dataStore is not used; the pull-down sync covers only this account and folder.
            SyncBehavior.SyncFolderPulldown(Account, Folder);
        }

        public override void ReceiveOldMessage(
            CommonDataStore dataStore, DateTime periodStartRequest,
            DateTime periodEndRequest)
        {
            // The requested start and end dates are passed on unchanged.
            SyncBehavior.SyncOldMessage(Account, Folder, periodStartRequest, periodEndRequest);
        }

        protected override void NotifyDetermineOldMessageSyncPeriodAction(IFolder folder, DateTime determinedPeriodStart)
        {
            // Period notifications carry the folder they apply to, and this check keeps dates for
            // other folders from reaching this list's event.
            if (folder.FolderId == Folder.FolderId)
            {
                CallDetermineOldMessageSyncPeriodAction(determinedPeriodStart);
            }
        }

        public override IObservable<IMessage> DoGetMessagesRx(CommonDataStore dataStore, int num, HashSet<long> messageIdFilter, DateTime olderTo = default(DateTime), bool loadMinimum = false, CancellationToken token = default(CancellationToken))
        {
            return GetMessagesInFolderRx(dataStore, Account, Folder.FolderId, num, messageIdFilter, olderTo, loadMinimum, token);
        }

        protected virtual IObservable<IMessage> GetMessagesInFolderRx(CommonDataStore dataStore, IAccount account, long folderId, int num, HashSet<long> messageIdFilter, DateTime olderTo = default(DateTime), bool loadMinimum = false, CancellationToken token = default(CancellationToken))
        {
            var loadOption = new MessageLoadOptionBuilder()
                                .MinimumLoad(loadMinimum)
                                .Build();
            return dataStore.GetMessageRx(account, folderId, num, messageIdFilter, loadOption, DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo), token);
        }

        /// <summary>
        /// Only the folder id is compared and the data store argument is ignored; the mail-group
        /// subclass adds an address-hash condition.
        /// </summary>
        public override bool HasMessage(CommonDataStore dataStore, IMessage message)
        {
            return message.FolderId == Folder.FolderId;
        }

        public override NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            // Accounts of the archived protocol type leave the parameters untouched, and any other
            // account is attached through SetAccount.
            if (Account == null || Account.ProtocolType == ProtocolType.ARCHIVED)
            {
                return parameter;
            }
            return parameter.SetAccount(Account);
        }

        public override bool IsSendingMessage(IEnumerable<long> messageIds)
        {
            // Only the outbox can hold messages being sent, so only it is checked against
            // send-in-progress tasks; every other folder reports false without asking.
            if (Folder.FolderType == FolderType.Drafts)
            {
                // Only a Drafts folder asks the task manager about the given ids; every other
                // folder type falls through to false.
                if (ProtocolTaskManager.IsSendMessageInProgress(messageIds))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Trash is the only folder type whose items cannot be moved to another folder.
        /// </summary>
        public override bool CanMoveToOtherFolder => (Folder.FolderType != FolderType.Trash);

        public override async Task<IList<Tuple<string, IFolder>>> GetMovableFoldersAsync()
        {
            var result = await AccountBehavior.MessageBehavior.GetMovableFoldersAsync(Account);

            // Sorts by system-folder order key, then by display name, and then removes the current
            // folder. For example, with Inbox current and two user folders named B and A that
            // share a key, the result is [(A, A), (B, B)], each tuple pairing a display name with
            // its folder.
            return result.OrderBy(arg =>
                        FolderDisplayResolver.GetSystemFolderOrderKey(Account, arg))
                    .ThenBy(arg => FolderDisplayResolver.GetDisplayName(Account, arg))
                    .Where(arg => arg.FolderId != Folder.FolderId)
                    .Select(arg => new Tuple<string, IFolder>(FolderDisplayResolver.GetDisplayName(Account, arg), arg))
                    .ToList();
        }
    }
}
