/*
 * Adapts the local LocalBox folders of a set of accounts to the mail-group page, where messages
 * are grouped by sender address hash. GetMailGroupRx gathers groups from each account's LocalBox
 * folders, keeps one group per address hash and emits them newest first. Delete, read-status and
 * mode updates go through the DataStore property, and GetMessagesToMailGroup expands groups back
 * into their messages. Refresh, receiving, restore-from-trash and moving are turned off or do
 * nothing. The accounts list is checked for null at construction and then read but never changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Common;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.MailGroup;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;

namespace DRARINIX.Models.MailGroup
{
    public class LocalFolderMailGroupPageModelAccessor : AbstractDefaultMailGroupPageModelAccessor
    {
        private IList<IAccount> _accounts;
        /// <summary>
        /// Set only in the constructors and read through IsMailGroupMode.
        /// </summary>
        private bool _isMailGroupMode { get; }

        public override string Title => AppResources.FolderNameLocalBox;

        public override bool IsRefreshEnabled => false;

        public override string AnalyticsScreenName => "保存_送信者別に見る";

        public override bool IsMailGroupMode => _isMailGroupMode;

        public IFolderDisplayResolver FolderDisplayResolver { get; }


        /// <summary>
        /// A null accounts list throws ArgumentNullException; the folder display resolver is stored
        /// without a check.
        /// </summary>
        public LocalFolderMailGroupPageModelAccessor(IList<IAccount> accounts, IFolderDisplayResolver folderDisplayResolver, bool isMailGroupMode)
        {
            if (accounts == null)
            {
                throw new ArgumentNullException();
            }

            _accounts = accounts;
            FolderDisplayResolver = folderDisplayResolver;
            _isMailGroupMode = isMailGroupMode;
        }

        /// <summary>
        /// Same checks as the public constructor, and also sets DataStore to the given store.
        /// </summary>
        internal LocalFolderMailGroupPageModelAccessor(IList<IAccount> accounts, IFolderDisplayResolver folderDisplayResolver, bool isMailGroupMode, CommonDataStore dataStore)
        {
            if (accounts == null)
            {
                throw new ArgumentNullException();
            }

            _accounts = accounts;
            FolderDisplayResolver = folderDisplayResolver;
            _isMailGroupMode = isMailGroupMode;
            DataStore = dataStore;
        }

        /// <summary>
        /// Delegates to FromMailGroupInternal with the DataStore property.
        /// </summary>
        public override MailGroupItemModel FromMailGroup(IMailGroup mailGroup, IProfileIconProvider provider)
        {
            return FromMailGroupInternal(mailGroup, provider, DataStore);
        }

        internal MailGroupItemModel FromMailGroupInternal(IMailGroup mailGroup, IProfileIconProvider provider, CommonDataStore dataStore)
        {
            // ToDictionary throws if two accounts share an AccountId, and the indexer below throws
            // if the latest message's account is not in the list.
            var accountDictionary = _accounts.ToDictionary(a => a.AccountId);
            // Takes the first LocalBox folder of the account that owns the group's latest message,
            // or null when that account has none.
            var folder = TaskUtil.GetResult(() => dataStore.GetFolderListAsync(accountDictionary[mailGroup.LatestMessage.AccountId])).FirstOrDefault(a => a.FolderType == FolderType.LocalBox);
            return MailGroupItemModel.FromMailGroup(accountDictionary[mailGroup.LatestMessage.AccountId], folder, mailGroup, provider);
        }

        public override IObservable<IMailGroup> GetMailGroupRx(int request, CommonDataStore datastore, DateTime olderTo = new DateTime())
        {
            // Lazy query that lists every LocalBox folder of every account; it runs when the
            // foreach below enumerates it.
            var localFolders = _accounts.SelectMany(account => TaskUtil.GetResult(() => datastore.GetFolderListAsync(account)).Where(a => a.FolderType == FolderType.LocalBox));
            var accountDictionary = _accounts.ToDictionary(a => a.AccountId);

            var mailGroupList = new List<IMailGroup>();
            foreach (var folder in localFolders)
            {
                // The Rx stream for one folder is read through ToEnumerable, so each group is
                // taken one at a time here, with request as the count passed per folder.
                using (var messageListEnumerator = datastore.GetMailGroupInFolderRx(accountDictionary[folder.AccountId], folder.FolderId, request).ToEnumerable().GetEnumerator())
                {
                    while (messageListEnumerator.MoveNext())
                    {
                        var message = messageListEnumerator.Current;
                        // Groups with the same AddressHash from different folders are merged into
                        // one entry: the one with the later latest-message date wins. For example,
                        // a 10:00 group met by an 11:00 group for the same hash is replaced, while
                        // on equal dates the first one found stays.
                        if (mailGroupList.Any(a => a.LatestMessage.AddressHash == message.LatestMessage.AddressHash))
                        {
                            if (mailGroupList.First(a => a.LatestMessage.AddressHash == message.LatestMessage.AddressHash).LatestMessage.Date < message.LatestMessage.Date)
                            {
                                mailGroupList.Remove(mailGroupList.Find(a => a.LatestMessage.AddressHash == message.LatestMessage.AddressHash));
                                mailGroupList.Add(message);
                            }
                        }
                        else
                        {
                            mailGroupList.Add(message);
                        }
                    }
                }
            }

            // Sorting by latest-message date, newest first, fixes the emitted order no matter
            // which folder or account a group came from.
            return mailGroupList.OrderByDescending(a => a.LatestMessage.Date).ToObservable();
        }

        public override void ReceiveNewMessage()
        {
        }

        public override void ReceiveOldMessage(CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest)
        {
        }

        public override Task ExecuteDeleteMailGroupAsync(IAccountBehaviorResolver resolver, IList<MailGroupItemModel> items)
        {
            // The work runs in Task.Run and the task is returned without being awaited here, so
            // the caller decides when to wait for it.
            Task task = Task.Run(async () =>
            {
                foreach (var model in items)
                {
                    foreach (var account in _accounts)
                    {
                        // The folder list is read again for every item and account pair, and an
                        // account without a LocalBox folder is skipped.
                        var folder = (await DataStore.GetFolderListAsync(account)).FirstOrDefault(a => a.FolderType == FolderType.LocalBox);

                        if (folder is null)
                        {
                            continue;
                        }

                        // All messages of this address hash in the folder are read, with
                        // int.MaxValue as the count and an empty set.
                        var messages = DataStore.GetMessageListInMailGroupRx(account, folder.FolderId, model.AddressHash, int.MaxValue, new HashSet<long>()).ToEnumerable().ToList();

                        // Messages come from the account being looped, and are deleted against
                        // that same account.
                        await resolver.Resolve(account).MessageBehavior.DeleteMessagesAsync(account, messages);
                    }
                }
            });
            return task;
        }

        public override async Task ExecuteChangeReadStatusAsync(IList<MailGroupItemModel> items, bool newStatus)
        {
            var messages = GetMessagesToMailGroup(items);
            // Each message becomes a flags container that sets only the read flag to newStatus,
            // keyed by its account, message and folder ids.
            var containers = messages.Select(arg => new FlagsContainerBuilder(arg.AccountId, arg.MessageId, arg.FolderId)
                                                                       .Read(newStatus).Build());

            // Updates are sent in batches of 100, so 250 messages make 3 calls. Each update is
            // awaited until it completes.
            foreach (var bufferedContainer in containers.Buffer(100))
            {
                // LastOrDefaultAsync waits until the update stream completes, so one batch ends
                // before the next starts.
                await Task.Run(async () => await DataStore.UpdateMessageFlagsRx(bufferedContainer, true).LastOrDefaultAsync());
            }
        }

        public override Task UpdateIsMailGroupModeAsync(bool isMailGroupMode)
        {
            return Task.Run(async () =>
            {
                // The mode is stored on the LocalBox folder of the first account whose protocol is
                // not POP3.
                var account = _accounts.FirstOrDefault(a => a.ProtocolType != BelriVo.Core.Protocol.ProtocolType.POP3);
                var folder = (await DataStore.GetFolderListAsync(account)).FirstOrDefault(a => a.FolderType == FolderType.LocalBox);

                // If that account has no LocalBox folder, nothing is written.
                if (folder != null)
                {
                    await DataStore.UpdateIsMailGroupModeOnFolderAsync(account, folder.FolderId, isMailGroupMode);
                }
            });
        }

        /// <summary>
        /// Returns a task that does nothing.
        /// </summary>
        internal Task ExecuteRestoreFromTrashGroupAsync(IAccountBehaviorResolver resolver, IList<MailGroupItemModel> items)
        {
            return Task.Run(() => {});
        }

        public override IList<IMessage> GetMessagesToMailGroup(IList<MailGroupItemModel> items)
        {
            var messages = new List<IMessage>();

            foreach (var item in items)
            {
                // An item whose folder account is not in the list adds no messages; the result
                // keeps the order of the items.
                var account = _accounts.FirstOrDefault(arg => arg.AccountId == item.Folder.AccountId);

                if (account != null)
                {
                    messages.AddRange(DataStore.GetMessageListInMailGroupRx(account, item.Folder.FolderId, item.AddressHash, int.MaxValue, new HashSet<long>()).ToEnumerable());
                }
            }
            return messages;
        }

        public override NavigationParameters GetNavigationParameter(MailGroupItemModel item)
        {
            if (_accounts == null) { return null; }

            // The next page gets the same accounts and resolver together with the chosen group and
            // its name.
            var pageModelAccessor = new Models.MailList.LocalFolderMailGroupMailListPageModelAccessor(_accounts, item, FolderDisplayResolver, item.Name);
            return new NavigationParameters().SetMailListPageModelAccessor(pageModelAccessor);
        }

        public override NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            // Uses the same non-POP3 account choice as UpdateIsMailGroupModeAsync, and returns the
            // same parameter object it changed.
            parameter.SetAccount(_accounts.FirstOrDefault(a => a.ProtocolType != BelriVo.Core.Protocol.ProtocolType.POP3));
            return parameter;
        }

        public override void RestoreFromTrashItems(IList<MailGroupItemModel> items)
        {
        }

        public override Task<bool> IncludesSendingMessageAsync(MailGroupItemModel item)
        {
            // Always false.
            return Task.FromResult(false);
        }

        public override bool CanMoveToOtherFolder => false;

        public override bool NeedReloadMailGroup(IList<IMessage> messages)
        {
            // Always asks for a reload, whatever messages are given.
            return true;
        }
    }
}
