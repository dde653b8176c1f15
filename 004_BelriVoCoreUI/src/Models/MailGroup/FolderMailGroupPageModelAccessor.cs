/*
 * Serves one folder's data to a page that lists messages grouped by address hash, loading groups,
 * building navigation and composer parameters, and running bulk delete, move, restore and
 * read-flag changes. Each bulk action expands the selected groups into their messages with the
 * same datastore query and hands them to the account's message behavior or the datastore. The
 * account behavior is resolved once in the constructor and backs the sync settings. Folder is
 * replaced after a mail-group-mode update, so members that read it see the reloaded folder.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.Utility;
using Plugin.NetStandardStorage.Abstractions;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.UI.ProfileIcon;
using Unity;

namespace BelriVo.Core.UI.Models.MailGroup
{
    public class FolderMailGroupPageModelAccessor : AbstractDefaultMailGroupPageModelAccessor
    {
        private const string Tag = "FolderMailGroupPageModelAccessor";

        public IAccount Account { get; }

        public IFolder Folder { get; set; }

        public IFolderDisplayResolver FolderDisplayResolver { get; }

        public IAccountBehavior AccountBehavior { get; }

        /// <summary>
        /// These three settings come from the account behavior resolved in the constructor, so they
        /// follow that account's sync rules; SyncPeriod asks for the user-operation trigger.
        /// </summary>
        public override int FetchMessagesPeriodDays
            => AccountBehavior.SyncActionBehavior.FetchMessagesPeriodDays;

        public override int SyncPeriod
            => AccountBehavior.SyncActionBehavior.SyncPeriod(TriggerType.UserOperation);

        public override DateTime FetchOldMessagesThresholdDate
            => AccountBehavior.SyncActionBehavior.FetchOldMessagesThresholdDate;

        public override string Title
            => FolderDisplayResolver.GetDisplayName(Account, Folder);

        public override bool IsRefreshEnabled => Folder.IsSyncEnabled;

        /// <summary>
        /// Appends a fixed suffix to the analytics name resolved for the current folder.
        /// </summary>
        public override string AnalyticsScreenName => GetAnalyticsFolderNameResolver().ResolvFolderName(Folder) + "_送信者別に見る";


        public FolderMailGroupPageModelAccessor(
            IAccount account,
            IFolder folder,
            IFolderDisplayResolver folderDisplayResolver)
        {
            // Only account and folder are checked; the display resolver is stored as given.
            if (account == null || folder == null)
            {
                throw new ArgumentNullException();
            }

            Account = account;
            Folder = folder;
            FolderDisplayResolver = folderDisplayResolver;

            AccountBehavior = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>().Resolve(Account);
        }



        public override MailGroupItemModel FromMailGroup(IMailGroup mailGroup, IProfileIconProvider provider)
        {
            return MailGroupItemModel.FromMailGroup(Account, Folder, mailGroup, provider);
        }

        /// <summary>
        /// The olderTo date is turned into Unix milliseconds before the datastore query, which is
        /// limited to this account and folder and to at most request groups.
        /// </summary>
        public override IObservable<IMailGroup> GetMailGroupRx(int request, CommonDataStore datastore, DateTime olderTo = new DateTime())
        {
            var timestamp = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo);
            return datastore.GetMailGroupInFolderRx(Account, Folder.FolderId, request, timestamp);
        }

        public override void ReceiveNewMessage()
        {
            SyncBehavior.SyncFolderPulldown(Account, Folder);
        }

        public override void ReceiveOldMessage(CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest)
        {
            SyncBehavior.SyncOldMessage(Account, Folder, periodStartRequest, periodEndRequest);
        }

        /// <summary>
        /// Callbacks are raised for every folder, so only those carrying this folder's id are
        /// passed on.
        /// </summary>
        protected override void NotifyDetermineOldMessageSyncPeriodAction(IFolder folder, DateTime determinedPeriodStart)
        {
            if (folder.FolderId == Folder.FolderId)
            {
                CallDetermineOldMessageSyncPeriodAction(determinedPeriodStart);
            }
        }

        /// <summary>
        /// Uses the item's own folder, not Folder, and returns null when it is missing; the new
        /// accessor opens that group's message list, keyed by its address hash and labelled with
        /// its name.
        /// </summary>
        public override NavigationParameters GetNavigationParameter(MailGroupItemModel item)
        {
            var targetMailGroupFolder = item.Folder;

            var account = Account;
            var targetFolder = targetMailGroupFolder;

            if (account == null || targetFolder == null)
            {
                return null;
            }

            var accessor = new FolderMailGroupMailListPageModelAccessor(
                account, targetFolder, item.AddressHash, FolderDisplayResolver, item.Name);

            return new NavigationParameters().SetMailListPageModelAccessor(accessor);
        }

        public override NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            // Archived accounts, and a missing account, leave the parameters unchanged, so the
            // composer gets no account from here.
            if (Account == null || Account.ProtocolType == ProtocolType.ARCHIVED)
            {
                return parameter;
            }

            return parameter.SetAccount(Account);
        }

        /// <summary>
        /// Groups are deleted one after another, each awaited before the next group's messages are
        /// loaded.
        /// </summary>
        public override Task ExecuteDeleteMailGroupAsync(IAccountBehaviorResolver resolver, IList<MailGroupItemModel> items)
        {
            return Task.Run(async () =>
            {
                foreach (var item in items)
                {
                    // int.MaxValue and an empty exclusion set load every message in the group
                    // rather than one page.
                    var messages = DataStore.GetMessageListInMailGroupRx(Account, item.Folder.FolderId, item.AddressHash, int.MaxValue, new HashSet<long>(), null, 0).ToEnumerable().ToList();
                    await resolver.Resolve(Account).MessageBehavior.DeleteMessagesAsync(Account, messages);
                }
            });
        }

        public override Task ExecuteMoveMailGroupAsync(IAccountBehaviorResolver resolver, IList<MailGroupItemModel> items, IFolder dstFolder)
        {
            return Task.Run(async () =>
            {
                // Unlike delete, all groups' messages are gathered first and moved in a single
                // call to the destination folder.
                var messages = new List<IMessage>();
                foreach (var item in items)
                {
                    var itemMessages = DataStore.GetMessageListInMailGroupRx(Account, item.Folder.FolderId, item.AddressHash, int.MaxValue, new HashSet<long>(), null, 0).ToEnumerable();
                    messages.AddRange(itemMessages.ToList());
                }
                await resolver.Resolve(Account).MessageBehavior.MoveMessagesAsync(Account, messages, dstFolder);
            });
        }

        public override Task ExecuteChangeReadStatusAsync(IList<MailGroupItemModel> items, bool newStatus)
        {
            return Task.Run(async () =>
            {
                var messages = GetMessagesToMailGroup(items);

                // The flag containers are built lazily; 250 messages would be sent in batches of
                // 100, 100 and 50.
                var containers = messages.Select(arg => new FlagsContainerBuilder(arg.AccountId, arg.MessageId, arg.FolderId).Read(newStatus).Build());

                // 一つの要素数が500個を超えると処理に時間がかかりすぎるのでバッファリング
                foreach (var bufferedContainer in containers.Buffer(100))
                {
                    // Each batch is awaited until the update completes, so this task finishes
                    // only after the flags are written.
                    await DataStore.UpdateMessageFlagsRx(bufferedContainer, true).LastOrDefaultAsync();
                }
            });
        }

        /// <summary>
        /// Returns the groups' messages in item order; an empty item list gives an empty list.
        /// </summary>
        public override IList<IMessage> GetMessagesToMailGroup(IList<MailGroupItemModel> items)
        {
            var result = new List<IMessage>();

            foreach (var item in items)
            {
                result.AddRange(DataStore.GetMessageListInMailGroupRx(Account, item.Folder.FolderId, item.AddressHash, int.MaxValue, new HashSet<long>(), null, 0).ToEnumerable());
            }

            return result;
        }

        public override Task UpdateIsMailGroupModeAsync(bool isMailGroupMode)
        {
            return Task.Run(async () =>
            {
                // The variable accountId holds the folder id, which is what both datastore calls
                // here receive.
                var accountId = Folder.FolderId;

                // The folder is reloaded only when the update reports success, and a null reload
                // keeps the old Folder.
                if (await DataStore.UpdateIsMailGroupModeOnFolderAsync(Account, accountId, isMailGroupMode))
                {
                    var folder = await DataStore.GetFolderAsync(accountId);

                    if (folder != null)
                    {
                        Folder = folder;
                    }
                }
            });
        }

        /// <summary>
        /// Starts the restore without waiting for it to finish.
        /// </summary>
        public override void RestoreFromTrashItems(IList<MailGroupItemModel> items) => ExecuteRestoreFromTrashGroup(items);

        private void ExecuteRestoreFromTrashGroup(IList<MailGroupItemModel> items)
        {
            // A fresh resolver is created here instead of using one passed in by a caller.
            var resolver = new AccountBehaviorResolver();
            ExecuteRestoreFromTrashGroupAsync(resolver, items);
        }

        internal Task ExecuteRestoreFromTrashGroupAsync(IAccountBehaviorResolver resolver, IList<MailGroupItemModel> items)
        {
            return Task.Run(async () =>
            {
                foreach (var item in items)
                {
                    var messages = DataStore.GetMessageListInMailGroupRx(Account, item.Folder.FolderId, item.AddressHash, int.MaxValue, new HashSet<long>(), null, 0).ToEnumerable();
                    await resolver.Resolve(Account).MessageBehavior.RestoreMessagesAsync(Account, messages.ToList());
                }
            });
        }

        public override bool IsMailGroupMode => Folder.IsMailGroupMode;

        /// <returns>送信中ならtrue、それ以外はfalse</returns>
        public override async Task<bool> IncludesSendingMessageAsync(MailGroupItemModel item)
        {
            // Only the Drafts folder can hold messages being sent; every other folder returns
            // false.
            if (Folder.FolderType == FolderType.Drafts)
            {
                // The group's own message id is checked first, so a send in progress is found
                // without loading the group.
                if (ProtocolTaskManager.IsSendMessageInProgress(new long[] { item.MessageId }))
                {
                    return true;
                }

                // Falls back to checking every message in the group against the sending tasks.
                var messages = await DataStore.GetMessageListInMailGroupRx(Account, item.Folder.FolderId, item.AddressHash, int.MaxValue, new HashSet<long>(), null, 0).ToList().GetAwaiter();

                return ProtocolTaskManager.IsSendMessageInProgress(messages.Select(arg => arg.MessageId));
            }

            return false;
        }


        public override bool CanMoveToOtherFolder => (Folder.FolderType != FolderType.Drafts);

        /// <summary>
        /// Sorts by system-folder order, then by display name, drops the current folder, and pairs
        /// each display name with its folder for the picker.
        /// </summary>
        public override async Task<IList<Tuple<string, IFolder>>> GetMovableFoldersAsync()
        {
            var movableFolders = await AccountBehavior.MessageBehavior.GetMovableFoldersAsync(Account);

            return movableFolders
                .OrderBy(arg => FolderDisplayResolver.GetSystemFolderOrderKey(Account, arg))
                .ThenBy(arg => FolderDisplayResolver.GetDisplayName(Account, arg))
                .Where(arg => arg.FolderId != Folder.FolderId)
                .Select(arg => new Tuple<string, IFolder>(FolderDisplayResolver.GetDisplayName(Account, arg), arg))
                .ToList();
        }

        /// <summary>
        /// True when any given message lies in the current folder; an empty list gives false.
        /// </summary>
        public override bool NeedReloadMailGroup(IList<IMessage> messages)
        {
            return messages.Any(arg => arg.FolderId == Folder.FolderId);
        }
    }
}
