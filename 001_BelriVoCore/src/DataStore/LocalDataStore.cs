/*
 * Gives the rest of the program a local-only IDataStore by turning interface objects into data
 * models, handing them to an ILocalDataService and wrapping each returned model in a Local* or
 * Filter object. Account lookups go to an AccountManager. Many message, attachment and filter
 * writes first build a filter condition container holding three things: search-target folder ids
 * gathered from every account, contact mail addresses and stored info addresses. The service
 * receives that container with the write. Folder, filter and search message reads are deferred and
 * reject subscription from the main thread. The settings read also keeps first-launch and
 * last-launched-version values in static LocalSettings state shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Common.Encryption;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.Datastore;
using BelriVo.Core.Dependency;
using Unity;
using DistributionData = BelriVo.Core.Data.DistributionData;

namespace BelriVo.Core.DataStore
{
    public class LocalDataStore : IDataStore
    {
        #region Property

        /// <summary>
        /// Set once in the constructor chain, this service handles every storage call in the class;
        /// the class itself holds no cached data.
        /// </summary>
        private ILocalDataService _localDataService { get; }

        /// <summary>
        /// Resolves account ids to IAccount objects for the account lookups and the account-wide
        /// folder scans.
        /// </summary>
        private readonly AccountManager _accountManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds a LocalDataService from the EncryptionKeyProvider and HtmlUtilityProxy
        /// singletons, then chains through the one-argument constructor, which adds a new
        /// AccountManager.
        /// </summary>
        public LocalDataStore() :this(new LocalDataService(EncryptionKeyProvider.Instance , HtmlUtilityProxy.Instance))
        {
            //
        }

        /// <summary>
        /// Uses the caller's service and pairs it with a fresh AccountManager through the internal
        /// constructor.
        /// </summary>
        public LocalDataStore(ILocalDataService service) : this(service, new AccountManager())
        {
            //
        }

        /// <summary>
        /// End of the constructor chain; both arguments are stored without null checks, so a null
        /// only shows up when a method first uses it.
        /// </summary>
        internal LocalDataStore(ILocalDataService service, AccountManager accountManager)
        {
            _localDataService = service;

            _accountManager = accountManager;
        }

        #endregion

        #region IDataStore

        #region Account

        /// <summary>
        /// Passes straight through to the account manager, so the result for an unknown id is
        /// whatever the manager returns.
        /// </summary>
        public virtual async Task<IAccount> GetAccountAsync(int accountId)
        {
            return await _accountManager.GetAccount(accountId);
        }

        /// <summary>
        /// Virtual so that a subclass can change the account list that GetSearchTargetFoldersAsync
        /// walks; GetSearchTargetFolderIds reads the manager directly and is not affected.
        /// </summary>
        internal virtual async Task<List<IAccount>> GetAllAccountsAsync()
        {
            return await _accountManager.GetAllAccountAsync();
        }

        #endregion

        #region Message

        /// <summary>
        /// Builders are created fresh on every call and touch no storage until the caller uses
        /// them.
        /// </summary>
        public IMessageBuilder GetMessageBuilder(IAccount account)
        {
            return new LocalMessageBuilder(account);
        }
        #endregion

        #region IFolderBuilder

        public IFolderBuilder GetFolderBuilder(IAccount account)
        {
            // Every folder builder handed out starts with mail-group mode switched on; callers
            // must switch it off if they need that.
            return new LocalFolderBuilder(account)
                .IsMailGroupMode(true);
        }

        #endregion

        #region IFilterBuilder

        public IFilterBuilder GetFilterBuilder(IFilter srcFilter = null)
        {
            // Starts from srcFilter when one is given; the default null is passed to
            // LocalFilterBuilder unchanged, and mail-group mode is preset to true as for folders.
            return new LocalFilterBuilder(srcFilter)
                .IsMailGroupMode(true);
        }

        #endregion

        #region IFolder

        public async Task<IAccount> GetAccountByFolderId(long folderId)
        {
            // Two lookups in sequence: the folder, then its owning account. A missing folder
            // yields null without calling the account manager.
            var folder = await GetFolderAsync(folderId);

            return folder != null ? await _accountManager.GetAccount(folder.AccountId) : default(IAccount);
        }

        public async Task<IList<(IList<long> folderIds, IAccount account)>> GetAccountAndFolderIdList(IList<long> folderIds)
        {
            // Groups by AccountId so each account is resolved once. For example, folders 1 and 2
            // in account 10 and folder 3 in account 20 give two entries, ([1,2], account 10) and
            // ([3], account 20). Group order follows the first appearance of each account in the
            // service result.
            var groups = (await _localDataService.GetFolderListAsync(folderIds)).GroupBy(f => f.AccountId);

            // The element names differ in case from the declared return type; tuple conversion
            // goes by position, so the list converts without a copy.
            var result = new List<(IList<long> FolderIds, IAccount Account)>();

            foreach (var group in groups)
            {
                // Accounts are awaited one group at a time, so the calls to the account manager
                // never overlap.
                result.Add((group.Select(a => a.FolderId).ToList(), await _accountManager.GetAccount(group.Key)));
            }

            return result;
        }

        public async Task<IList<IFolder>> CreateFolderAsync(IList<IFolder> data, bool syncRemote = false)
        {
            // Materialises the converted models before the call, so the input list is read only
            // once.
            var models = data.Select(arg => arg.ToFolderData()).ToList();

            return (await _localDataService.CreateFolderAsync(models)).Select(arg => new LocalFolder(arg))
                .Cast<IFolder>().ToList();
        }

        public async Task<IList<IFolder>> GetFolderListAsync(IAccount account)
        {
            // The account is dereferenced for its id, so a null account throws before the service
            // is reached.
            return (await _localDataService.GetFolderListAsync(account.AccountId)).Select(arg => new LocalFolder(arg))
                .Cast<IFolder>().ToList();
        }

        public async Task<IList<IFolder>> GetFolderListAsync(IList<long> folderIds)
        {
            // An empty id list returns a new empty list without a service call; a null list throws
            // from Any.
            if (!folderIds.Any())
                return new List<IFolder>();

            return (await _localDataService.GetFolderListAsync(folderIds)).Select(arg => new LocalFolder(arg))
                .Cast<IFolder>().ToList();
        }

        public async Task<IList<IFolderMessageCount>> GetFolderMessageCountListAsync(IList<long> folderIds)
        {
            // Unlike GetFolderListAsync, this method has no empty-list shortcut; an empty list
            // goes on to the service as it is.
            return (await _localDataService.GetFolderMessageCountListAsync(folderIds))
                .Select(arg => new LocalFolderMessageCount(arg)).Cast<IFolderMessageCount>().ToList();
        }

        public async Task<IFolder> GetFolderAsync(long folderId)
        {
            var data = await _localDataService.GetFolderAsync(folderId);

            // The service returns null for an unknown folder, and the method passes that null on
            // instead of wrapping it.
            if (data != null)
            {
                return new LocalFolder(data);
            }

            return null;
        }

        public async Task<DeleteFolderResult> DeleteFolderAsync(IList<long> folderIds, bool syncRemote = false)
        {
            // Hands back the service's DeleteFolderResult unchanged; the class does not inspect
            // it.
            return await _localDataService.DeleteFolderAsync(folderIds);
        }

        public async Task<IFolder> RenameFolderAsync(IFolder folder, string newFolderName, bool syncRemote = false)
        {
            // The rename works on the folder's data model, and a null from the service comes back
            // as null.
            var data = await _localDataService.RenameFolderAsync(folder.ToFolderData(), newFolderName);

            if (data != null)
            {
                return new LocalFolder(data);
            }

            return null;
        }

        public async Task<IList<IFolder>> UpdateRemoteUnreadCountAsync(IList<IFolder> folderList, IList<int> remoteUnreadCountList)
        {
            // IFolder→FolderDataに変換
            var model = folderList.Select(arg => arg.ToFolderData()).ToList();

            // Both lists go to the service as they are; this method does not check that their
            // lengths agree.
            return (await _localDataService.UpdateRemoteUnreadCountAsync(model, remoteUnreadCountList))
                .Select(arg => new LocalFolder(arg)).Cast<IFolder>().ToList();
        }

        public async Task<IFolder> UpdateIsMailGroupModeOnFolderAsync(long folderId, bool isMailGroupMode)
        {
            var data = await _localDataService.UpdateIsMailGroupModeOnFolderAsync(folderId, isMailGroupMode);

            // Null when the service finds no folder, otherwise the updated folder.
            return data != null ? new LocalFolder(data) : null;
        }

        public async Task<IList<IFolder>> UpdateFolderAsync(IEnumerable<IFolderUpdateContainer> folderContainer)
        {
            // Converts every update container to its data form, then wraps each folder the service
            // returns.
            return (await _localDataService.UpdateFolderAsync(folderContainer.Select(arg => arg.ToFolderUpdateContainer()))).Select(arg => new LocalFolder(arg)).Cast<IFolder>().ToList();
        }
        public FolderUpdateContainerBuilder GetFolderUpdateContainerBuilder(long folderId)
        {
            // Wraps the service-side builder so that callers get the public builder type seeded
            // for this folder.
            return new FolderUpdateContainerBuilder(_localDataService.GetFolderUpdateContainerBuilder(folderId));
        }

        #endregion

        #region IDistribution

        public async Task<IList<IDistribution>> GetDistributionListAsync(IEnumerable<long> folderIds)
        {
            // Each distribution model is wrapped in a LocalDistribution.
            return (await _localDataService.GetDistributionListAsync(folderIds))
                .Select(arg => new LocalDistribution(arg)).Cast<IDistribution>()
                .ToList();
        }

        public async Task<IDistributionResult> DistributeMessageAsync(IMessage message)
        {
            // Only the message id is passed, so the service works from its stored copy rather than
            // from unsaved changes on the object.
            return new LocalDistributionResult(await _localDataService.DistributeMessageAsync(message.MessageId));
        }

        public async Task<IList<IDuplicationResult>> GetDuplicateConditionsAsync(int accountId, IList<FieldConditionData> conditions)
        {
            // Each result pairs a folder with the condition that matched it.
            return (await _localDataService.GetDuplicateConditionsAsync(accountId, conditions))
                .Select(arg => new LocalDuplicationResult(arg.Folder, arg.Condition)).Cast<IDuplicationResult>()
                .ToList();
        }

        public IObservable<(IMessage, IDistributionResult)> DistributeFolderRx(IList<long> sourceFolders, CancellationToken cancellationToken)
        {
            // Each subscriber starts its own subscription to the service stream. Every pair is
            // converted into a LocalMessage and a LocalDistributionResult, and errors and
            // completion are forwarded unchanged.
            return Observable.Create<(IMessage, IDistributionResult)>(observer =>
            {
                _localDataService.DistributeFolderRx(sourceFolders, cancellationToken)
                    .Subscribe(
                        arg => observer.OnNext((new LocalMessage(arg.Item1), new LocalDistributionResult(arg.Item2))),
                        observer.OnError,
                        observer.OnCompleted
                    );

                return () => { }; // dispose method
            });
        }

        #endregion

        #region IMessage

        public async Task<int> GetMessageCountAsync(long folderId)
        {
            // Counts messages in one folder.
            return await _localDataService.GetMessageCountAsync(folderId);
        }

        public IObservable<IMessage> AddMessageRx(IAccount account, IList<IMessage> originalMessages, bool syncRemote = false)
        {
            // Conversion and the filter condition container are both built when the method is
            // called, not when the result is subscribed. Building the container includes the
            // blocking account-wide folder scan.
            var messages = originalMessages.Select(arg => arg.ToMessageData()).ToList();
            var builder = GetFilterConditionContainer();

            return _localDataService.AddMessageRx(messages, builder.ToFilterConditionContainer())
                .Select(arg => new LocalMessage(arg));
        }

        public IObservable<IMessage> GetMessageRx(long folderId, int num, HashSet<long> messageIdFilter = null, IMessageLoadOption option = null, long olderTo = 0, CancellationToken token = default)
        {
            // Defer moves the main-thread check to subscription time, so the thread tested is the
            // subscribing one. An exception thrown inside the factory reaches the subscriber
            // through OnError.
            return Observable.Defer(() =>
            {
                // メインスレッドからのアクセスを止める
                var threadUtil = DependencyManager.Instance.Container.Resolve<IThreadUtil>();
                // IThreadUtil is resolved from the container on every subscription, not once per
                // instance.
                if (threadUtil.isMainThread())
                {
                    throw new InvalidOperationException("UIThread can't Access directly to realm.");
                }

                // A null load option becomes a null data option; messageIdFilter and olderTo pass
                // through unchanged.
                return _localDataService.GetMessageListRx(folderId, num, messageIdFilter, option?.ToMessageLoadOptionData(), olderTo, token).Select(arg => new LocalMessage(arg));
            });
        }

        public IObservable<IMessage> GetMessagesRxFolderIds(HashSet<long> folderIds, int num, HashSet<long> messageIdFilter = null, IMessageLoadOption option = null, long olderTo = 0)
        {
            // Same deferred main-thread guard as the single-folder read, but spread over a set of
            // folder ids.
            return Observable.Defer(() =>
            {
                // メインスレッドからのアクセスを止める
                var threadUtil = DependencyManager.Instance.Container.Resolve<IThreadUtil>();
                if (threadUtil.isMainThread())
                {
                    throw new InvalidOperationException("UIThread can't Access directly to realm.");
                }

                return _localDataService.GetMessageListRxFolderIds(folderIds, num, messageIdFilter, option?.ToMessageLoadOptionData(), olderTo).Select(arg => new LocalMessage(arg));
            });
        }

        public IObservable<IMessage> GetMessageRxByExpireDays(int numOfExpireDays, long folderId, ExpireDateUsingType expireDateUsingType, IMessageLoadOption option)
        {
            // Deferred and guarded like the other folder reads; the expiry rule for
            // numOfExpireDays and expireDateUsingType is applied by the service.
            return Observable.Defer(() =>
            {
                // メインスレッドからのアクセスを止める
                var threadUtil = DependencyManager.Instance.Container.Resolve<IThreadUtil>();
                if (threadUtil.isMainThread())
                {
                    throw new InvalidOperationException("UIThread can't Access directly to realm.");
                }

                return _localDataService.GetMessageListRxByExpireDays(numOfExpireDays, folderId, expireDateUsingType, option?.ToMessageLoadOptionData()).Select(arg => new LocalMessage(arg));
            });
        }

        public IObservable<IMessage> GetMessageRx(IList<long> msgIds, IMessageLoadOption option = null)
        {
            // Unlike the folder-based reads, this one has no main-thread guard, and it calls the
            // service when invoked rather than on subscription.
            return _localDataService.GetMessageRx(msgIds, option?.ToMessageLoadOptionData()).Select(arg => new LocalMessage(arg));
        }

        public async Task ReloadMessage(IList<IMessage> messages)
        {

            // Messages are reloaded one at a time. Items that are not LocalMessage instances are
            // skipped silently, because only LocalMessage has Reload.
            foreach (var message in messages)
            {
                if (message is LocalMessage local)
                {
                    // Awaiting an IObservable yields its last element, and an empty sequence
                    // throws InvalidOperationException. So a message missing from storage stops
                    // the loop at that point.
                    var messageData = await _localDataService.GetMessageRx(new long[] { message.MessageId }, null).GetAwaiter();
                    // Updates the caller's object in place, so other references to the same
                    // LocalMessage see the new data.
                    local.Reload(messageData);
                }
            }
        }

        public virtual IObservable<IMessage> UpdateMessageFlagsRx(IList<IFlagsContainer> flagsContainers, bool syncRemote = false)
        {
            // Virtual, and like AddMessageRx it converts the flags and builds the filter container
            // when called rather than when subscribed.
            var flags = flagsContainers.Select(arg => arg.ToFlagsContainer()).ToList();
            var builder = GetFilterConditionContainer();

            return _localDataService.UpdateMessageFlagsRx(flags, builder.ToFilterConditionContainer())
                .Select(arg => new LocalMessage(arg));
        }

        public IObservable<IMessage> GetMessageByUidRx(long folderId, IList<long> uids)
        {
            // Looks messages up by server uid within one folder; the call is made immediately,
            // without the main-thread guard.
            var model = _localDataService.GetMessageByUidRx(folderId, uids);

            return model.Select(arg => new LocalMessage(arg));
        }

        public async Task<IEnumerable<IUidData>> GetUidListInFolderAsync(long folderId, long afterDate, long beforeDate = long.MaxValue)
        {
            // The default beforeDate of long.MaxValue leaves no upper bound. The Select is not
            // materialised, so each enumeration of the result builds new LocalUidData objects.
            return (await _localDataService.GetUidListInFolderAsync(folderId, afterDate, beforeDate)).Select(arg => new LocalUidData(arg.MessageId, arg.Uid));
        }

        public async Task<IEnumerable<IUidData>> GetBodyStructureUnReceivedAsync(long folderId, int num)
        {
            // Materialised with ToList, unlike GetUidListInFolderAsync, so the result can be
            // enumerated repeatedly at no extra cost.
            return (await _localDataService.GetBodyStructureUnReceivedAsync(folderId, num)).Select(arg => new LocalUidData(arg.MessageId, arg.Uid)).Cast<IUidData>().ToList();
        }

        public async Task<IEnumerable<IUidData>> GetAllPartUnReceivedAsync(long folderId, long date, int num)
        {
            // At most num entries are requested for the folder, filtered by the given date.
            return (await _localDataService.GetAllPartUnReceivedAsync(folderId, date, num)).Select(arg => new LocalUidData(arg.MessageId, arg.Uid)).Cast<IUidData>().ToList();
        }

        public IObservable<IMessage> UpdateMessageBodyRx(IMessage originalMessage, IFilterConditionContainer container = null)
        {
            // IMessage→MessageDataに変換
            var message = originalMessage.ToMessageData();

            // A caller-supplied container is used as is; only a null one triggers the full,
            // blocking container build.
            var builder = container ?? GetFilterConditionContainer();

            return _localDataService.UpdateMessageBodyRx(message, builder.ToFilterConditionContainer()).Select(arg => new LocalMessage(arg));
        }

        public MessageUpdateContainerBuilder GetMessageUpdateBuilder(long messageId)
        {
            // Seeds the public builder from the service's builder for this message id.
            return new MessageUpdateContainerBuilder(_localDataService.GetMessageUpdateContainerBuilder(messageId));
        }

        public async Task<IMessage> UpdateDraftMessageAsync(IAccount account, IMessageUpdateContainer messageUpdateContainer, bool syncRemote = false)
        {
            // Converts the public update container to the service's data form before the draft is
            // written.
            var container = messageUpdateContainer.ToMessageUpdateContainer();

            var model = await _localDataService.UpdateDraftMessageAsync(container);

            return new LocalMessage(model);
        }

        public async Task<IList<IMessage>> UpdateIsBodyStructureReceivedAsync(IList<IMessage> messages, bool isBodyStructureReceived)
        {
            // One update container per message, each setting only IsBodyStructureReceived. For
            // example, three messages give three containers and a single batch call to the
            // service.
            var messageUpdateContainer = new List<MessageUpdateContainer>();

            foreach (var message in messages)
            {
                var builder = GetMessageUpdateBuilder(message.MessageId);
                builder.IsBodyStructureReceived(isBodyStructureReceived);
                messageUpdateContainer.Add(builder.Build().ToMessageUpdateContainer());
            }

            // One filter condition container is built for the whole batch, not once per message.
            var container = GetFilterConditionContainer();

            return (await _localDataService.UpdateMessagesAsync(messageUpdateContainer, container.ToFilterConditionContainer())).Select(arg => new LocalMessage(arg)).Cast<IMessage>().ToList();
        }

        public async Task<IList<long>> DeleteMessagesAsync(IAccount account, IList<IMessage> messages, bool syncRemote = false)
        {
            
            // Only ids are passed, so the service deletes by id; the returned list comes from the
            // service.
            var messageIds = messages.Select(arg => arg.MessageId).ToList();

            return await _localDataService.DeleteMessagesAsync(messageIds);
        }

        public async Task<IList<IMessage>> MoveMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, bool syncRemote = false, ClearUidFlag clearUidFlag = ClearUidFlag.NotClear, IFilterConditionContainer container = null, ICustomMoveOperation operation = null)
        {
            var messageIds = messages.Select(arg => arg.MessageId).ToList();

            // A caller-supplied container skips the blocking build.
            var data = container ?? GetFilterConditionContainer();

            // ClearUidFlag.Clear maps to true and NotClear to false; the custom move operation is
            // passed through untouched.
            return (await _localDataService.MoveMessageAsync(messageIds, dstFolder.FolderId, clearUidFlag == ClearUidFlag.Clear, data.ToFilterConditionContainer(), operation)).Select(arg => new LocalMessage(arg)).Cast<IMessage>().ToList();
        }

        public async Task<IList<IMessage>> CopyMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, CancellationToken token, bool syncRemote = false)
        {
            var messageIds = messages.Select(arg => arg.MessageId).ToList();

            // The container is always built here, because this method takes none from the caller;
            // the token is passed on to the service.
            var container = GetFilterConditionContainer();

            return (await _localDataService.CopyMessageAsync(messageIds, dstFolder.FolderId, container.ToFilterConditionContainer(), token)).Select(arg => new LocalMessage(arg)).Cast<IMessage>().ToList();
        }

        #endregion

        #region IFilter

        public IObservable<IMessage> GetMessageByFilterIdRx(long filterId, int num, HashSet<long> messageIdFilter = null, IMessageLoadOption option = null, long olderTo = 0)
        {
            // Deferred and guarded against the main thread like the folder reads, but keyed by
            // filter id.
            return Observable.Defer(() =>
            {
                // メインスレッドからのアクセスを止める
                var threadUtil = DependencyManager.Instance.Container.Resolve<IThreadUtil>();
                if (threadUtil.isMainThread())
                {
                    throw new InvalidOperationException("UIThread can't Access directly to realm.");
                }

                return _localDataService.GetMessageListByFilterIdRx(filterId, num, messageIdFilter, option?.ToMessageLoadOptionData(), olderTo).Select(arg => new LocalMessage(arg));
            });
        }

        public virtual IObservable<IMessage> SearchMessageRx(ISearchCondition originalCondition, int num, HashSet<long> messageIdFilter = null, IMessageLoadOption option = null)
        {
            // The target folders come from the condition, so the container skips the account-wide
            // scan. An empty TargetFolders gives an empty, non-null sequence, which does not fall
            // back to the scan.
            var targetIds = originalCondition.TargetFolders.Select(arg => arg.FolderId);

            var container = GetFilterConditionContainer(targetIds);

            // The folder-id Select is still lazy when it enters the container, so it is evaluated
            // wherever the service enumerates it.
            return _localDataService.SearchMessageRx(originalCondition.OperateCondition.ToOperateConditionData(), container.ToFilterConditionContainer(), num, messageIdFilter, option?.ToMessageLoadOptionData()).Select(arg => new LocalMessage(arg));
        }

        public Task<bool> UpdateUidWithMessageId(Dictionary<long, long> messageIdAndUid)
        {
            // Returns the service task directly; the dictionary maps message id to uid.
            return _localDataService.UpdateUidWithMessageId(messageIdAndUid);
        }

        public async Task<IList<IMessage>> UpdateMessagesForSentResultAsync(IList<ISentResultContainer> sentResultContainers)
        {
            var container = GetFilterConditionContainer();

            // Sent results are converted and handled in one batch call that carries a fresh filter
            // container.
            return (await _localDataService.UpdateMessagesForSentResultAsync(sentResultContainers.Select(arg => arg.ToSentResultContainer()).ToList(), container.ToFilterConditionContainer()))
                .Select(arg => new LocalMessage(arg)).Cast<IMessage>().ToList();
        }

        public async Task<bool> UpdateMessageRemovedAsync(long msgId)
        {
            // Marks a single message by id; the bool comes from the service.
            return await _localDataService.UpdateMessageRemovedAsync(msgId);
        }

        public async Task<IMessage> GetMessageByAttachmentUrl(string attachmentUrl)
        {
            IMessage msgInfo = null;

            // A null or empty URL returns null without a service call.
            if (!string.IsNullOrEmpty(attachmentUrl))
            {
                var messageDatas = await _localDataService.GetMessagesByAttachmentUrl(attachmentUrl);
                // If several messages share the attachment URL, only the first one returned is
                // used; a null or empty result gives null.
                var messageData = messageDatas?.FirstOrDefault();
                if (messageData != null)
                {
                    msgInfo = new LocalMessage(messageData);
                }
            }

            return msgInfo;
        }

        public async Task<int> GetAllMessageCountAsync()
        {
            // Counts across all folders.
            return await _localDataService.GetAllMessageCountAsync();
        }

        #endregion

        #region IAttachment

        public async Task<IList<IAttachment>> AddAttachmentAsync(long msgId, IList<IAttachment> attachments, IFilterConditionContainer container = null)
        {
            // Attachments are converted eagerly before the container is built.
            var datas = attachments.Select(a => a.ToAttachmentData()).ToList();

            // Falls back to the full container build only when the caller passes none.
            var builder = container ?? GetFilterConditionContainer();

            var result = await _localDataService.AddAttachmentAsync(msgId, datas, builder.ToFilterConditionContainer());


            return result.Select(a => new LocalAttachment(a)).Cast<IAttachment>().ToList();
        }

        public async Task<bool> RemoveAttachmentAsync(long msgId, IList<IAttachment> attachments)
        {
            var datas = attachments.Select(a => a.ToAttachmentData()).ToList();

            var container = GetFilterConditionContainer();

            // Always builds a fresh container, because this overload takes none from the caller.
            return await _localDataService.RemoveAttachmentAsync(msgId, datas, container.ToFilterConditionContainer());
        }

        public async Task<IAttachment> UpdateAttachmentReceivedAsync(string attachmentUrl, int size)
        {
            var data = await _localDataService.UpdateAttachmentReceivedAsync(attachmentUrl, size);

            // An unknown URL gives null, since default of an interface type is null.
            return data != null ? new LocalAttachment(data) : default(IAttachment);
        }

        public async Task<IAttachment> UpdateAttachmentTypeAsync(string attachmentUrl, int type, IFilterConditionContainer container = null)
        {
            var builder = container ?? GetFilterConditionContainer();

            // Same null handling as UpdateAttachmentReceivedAsync; the container is built only
            // when none is supplied.
            var data = await _localDataService.UpdateAttachmentTypeAsync(attachmentUrl, type, builder.ToFilterConditionContainer());

            return data != null ? new LocalAttachment(data) : default(IAttachment);
        }

        public async Task<IAttachment> UpdateAttachmentSizeOverAsync(string attachmentUrl, int size)
        {
            // The size is passed through; null data from the service gives null.
            var data = await _localDataService.UpdateAttachmentSizeOverAsync(attachmentUrl, size);

            return data != null ? new LocalAttachment(data) : default(IAttachment);
        }

        public async Task<IAttachment> GetAttachmentByUrlAsync(string attachmentUrl)
        {
            // A lookup by URL that returns null for an unknown attachment.
            var attachmentData = await _localDataService.GetAttachmentDataByUrlAsync(attachmentUrl);

            return attachmentData != null ? new LocalAttachment(attachmentData) : default(IAttachment);
        }

        #endregion

        #region Private

        internal IEnumerable<long> GetSearchTargetFolderIds()
        {
            // Runs the async scan on the thread pool and blocks on Result until every account is
            // done. Any exception comes out wrapped in an AggregateException.
            return Task.Run(async () =>
            {
                var folderIdsTmp = new List<long>();

                // Reads accounts straight from the manager, not through the virtual
                // GetAllAccountsAsync, so overriding that method does not change these ids.
                var accounts = await _accountManager.GetAllAccountAsync();

                // 全アカウントについて検索対象フォルダを調べる
                foreach (var account in accounts)
                {
                    // Each account resolves its own search behaviour, so which folders count as
                    // search targets can differ between accounts.
                    var searchBehavior = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver >().Resolve(account).SearchBehavior;

                    // Folders are wrapped in LocalFolder so that the behaviour can test them
                    // through the interface type.
                    var folders = (await _localDataService.GetFolderListAsync(account.AccountId)).Select(arg => new LocalFolder(arg));

                    // 検索対象フォルダを取り出す
                    var targetFolders = folders.Where(arg => searchBehavior.IsSearchTargetFolder(arg)).Select(arg => arg.FolderId);

                    // Ids are appended in account order. For example, an account with 2 target
                    // folders followed by one with 1 target folder gives 3 ids, the first
                    // account's ids first.
                    folderIdsTmp.AddRange(targetFolders);
                }

                return folderIdsTmp;
            }
            ).Result;
        }

        internal IEnumerable<string> GetMailAddressesInContacts()
        {
            // Flattens the mail addresses of every cached contact, drops null and empty entries
            // and removes exact duplicates. The query is lazy, so the cache is read when the
            // sequence is enumerated, not when this method returns.
            return DependencyManager.Instance.Container.Resolve<ContactsCache>().GetAllContacts().SelectMany(
                    arg => arg.MailAddresses.Select(arg2 => arg2)).Where(arg => !String.IsNullOrEmpty(arg))
                .Distinct();
        }

        /// <summary>
        /// Blocks on the service call until it finishes. Null and empty addresses are filtered
        /// lazily over the list that was already fetched.
        /// </summary>
        protected internal virtual IEnumerable<string> GetInfoAddresses()
        {
            return Task.Run(async () =>
            {
                return (await _localDataService.GetInfoAddressListAsync()).Where(arg => !string.IsNullOrEmpty(arg));
            }
            ).Result;
        }

        #endregion


        #region IFilterConditionContainer

        public IFilterConditionContainer GetFilterConditionContainer(IEnumerable<long> searchTargetFolderIds = null)
        {
            // Null means scan every account; any non-null sequence, even an empty one, is used as
            // given.
            if (searchTargetFolderIds == null)
                searchTargetFolderIds = GetSearchTargetFolderIds();

            // Each call starts the blocking info address fetch and, unless ids were supplied, the
            // blocking folder scan; contact addresses stay lazy.
            return new LocalFilterConditionContainer(
                new FilterConditionContainer
                {
                    SearchTargetFolderIds = searchTargetFolderIds,
                    RegisterdAddresses =  GetMailAddressesInContacts(),
                    FromAddresses = GetInfoAddresses()
                });
        }
        #endregion

        #region IFilter

        public async Task<IFilter> CreateFilterAsync(IFilter filter)
        {
            // IFilter→FilterDataに変換
            var model = filter.ToFilterData();

            // The new filter is stored first, and rules are applied to it only afterwards.
            var data = await _localDataService.CreateFilterAsync(model);
          
            var newFilter = new Filter(data);

            // The returned filter comes from applying the rules, not from the creation step, so it
            // reflects the post-application state.
            return await ApplyFilteringRulesAsync(newFilter);
        }

        public async Task<IFilter> UpdateIsMailGroupModeOnFilterAsync(long filterId, bool isMailGroupMode)
        {
            // The result is wrapped without a null check.
            var data = await _localDataService.UpdateIsMailGroupModeOnFilterAsync(filterId, isMailGroupMode);

            return new Filter(data);
        }

        public async Task<IList<IFilter>> GetFilterListAsync()
        {
            // Each filter model is wrapped in a Filter.
            return (await _localDataService.GetFilterListAsync()).Select(f => new Filter(f))
                .Cast<IFilter>().ToList();
        }

        public async Task<IList<IFilterMessageCount>> GetFilterUnreadCountListAsync(IList<int> filterIds)
        {
            // Each count model is wrapped in a FilterMessageCount.
            return (await _localDataService.GetFilterUnreadCountListAsync(filterIds)).Select(arg => new FilterMessageCount(arg))
                .Cast<IFilterMessageCount>().ToList();
        }

        internal virtual async Task<List<IFolder>> GetSearchTargetFoldersAsync()
        {
            // Unlike GetSearchTargetFolderIds, this goes through the virtual account list and the
            // public folder list, so overrides of those methods apply.
            var accounts = await GetAllAccountsAsync();

            var targetFolders = new List<IFolder>();

            // 全アカウントについて検索対象フォルダを調べる
            foreach (var account in accounts)
            {
                var folders = await GetFolderListAsync(account);

                // The behaviour is resolved after the folder list is fetched; the per-account
                // selection matches GetSearchTargetFolderIds, but folders are returned instead of
                // ids.
                var searchBehavior = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver >().Resolve(account).SearchBehavior;

                // 検索対象フォルダを取り出す
                var targets = folders.Where(arg => searchBehavior.IsSearchTargetFolder(arg));

                targetFolders.AddRange(targets);
            }

            return targetFolders;
        }

        public async Task<IFilter> ApplyFilteringRulesAsync(IFilter filter)
        {
            // Builds the full, blocking container over all accounts, then lets the service re-run
            // the filter's rules and return the updated filter.
            var builder = GetFilterConditionContainer();

            return new Filter(await _localDataService.ApplyFilteringRulesAsync(filter.FilterId,
                builder.ToFilterConditionContainer()));
        }

        public async Task ResetFilteredMessageAsync(long messageId)
        {
            var builder = GetFilterConditionContainer();

            // The message is re-evaluated against the filters using a freshly built container.
            await _localDataService.ResetFilteredMessageAsync(messageId, builder.ToFilterConditionContainer());
        }

        // フィルタを削除する
        public async Task DeleteFilterAsync(IFilter filter)
        {
            // Deletes by the filter's data model.
            await _localDataService.DeleteFilterAsync(filter.ToFilterData());
        }

        // フィルタを編集する
        public async Task<IFilter> UpdateFilterAsync(IFilter filter)
        {
            // フィルタの編集を行う
            var data = await _localDataService.UpdateFilterAsync(filter.ToFilterData());

            // A null from the service returns null at once, and the rules are not reapplied.
            if (data == null)
                return null;

            // 書き換えたフィルタルールを適用する
            var newFilter = new Filter(data);

            // Rules are reapplied so that stored filter results match the edited conditions.
            return await ApplyFilteringRulesAsync(newFilter);
        }

        public Task<bool> IsInSearchResultAsync(ISearchCondition condition, IMessage message)
        {
            // Uses the condition's own target folders, as SearchMessageRx does, so the answer
            // matches that search.
            var targetIds = condition.TargetFolders.Select(arg => arg.FolderId);

            var container = GetFilterConditionContainer(targetIds);

            return _localDataService.IsInSearchResultAsync(condition.OperateCondition.ToOperateConditionData(), message.ToMessageData(), container.ToFilterConditionContainer());
        }

        public Task<bool> IsInFilterAsync(IFilter filter, IMessage message)
        {
            // Checks a single message against a single filter without building a container.
            return _localDataService.IsInFilterAsync(filter.ToFilterData(), message.ToMessageData());
        }

        #endregion

        public IObservable<IMailGroup> GetMailGroupInFolderRx(long folderId, int num, long olderTo = 0)
        {
            // Mail groups in one folder, paged by num and olderTo like the message reads but
            // without the main-thread guard.
            return _localDataService.GetMailGroupInFolderRx(folderId, num, olderTo).Select(arg => new LocalMailGroup(arg));
        }

        public IObservable<IMessage> GetMessageListInMailGroupRx(long folderId, string addressHash, int num, HashSet<long> messageIdFilter = null, IMessageLoadOption option = null, long olderTo = 0)
        {
            // Messages in one folder that belong to the mail group identified by addressHash.
            return _localDataService.GetMessageListInMailGroupRx(folderId, addressHash, num, messageIdFilter, option?.ToMessageLoadOptionData(), olderTo).Select(arg => new LocalMessage(arg));
        }

        public async Task<IMailGroup> GetMailGroupInFolderWithAddressHash(long folderId, string addressHash)
        {
            var data = await _localDataService.GetMailGroupInFolderWithAddressHash(folderId, addressHash);
            // Null when the folder has no group with that hash.
            return data != null ? new LocalMailGroup(data) : null;
        }

        public IObservable<IMailGroup> GetMailGroupInFilterRx(long filterId, int num, long olderTo = 0)
        {
            // The same group listing as for folders, keyed by filter id.
            return _localDataService.GetMailGroupInFilterRx(filterId, num, olderTo).Select(arg => new LocalMailGroup(arg));
        }

        public IObservable<IMessage> GetFilterMessageListInMailGroupRx(long filterId, string addressHash, int num, HashSet<long> messageIdFilter = null, IMessageLoadOption option = null, long olderTo = 0)
        {
            // Messages in a filter that belong to one mail group.
            return _localDataService.GetFilterMessageListInMailGroupRx(filterId, addressHash, num, messageIdFilter, option?.ToMessageLoadOptionData(), olderTo).Select(arg => new LocalMessage(arg));
        }

        public async Task<IBackupInfo> UpdateBackupInfoAsync(IBackupInfo backupInfo)
        {
            // Converts, stores and wraps the updated backup info.
            return new LocalBackupInfo(await _localDataService.UpdateBackupInfoAsync(backupInfo.ToBackupInfoData()));
        }

        public async Task<IBackupInfo> GetBackupInfoAsync()
        {
            // The result is wrapped without a null check, unlike the settings reads.
            return new LocalBackupInfo(await _localDataService.GetBackupInfoAsync());
        }

        public async Task<IBackupInfo> UpdateBackupSizeAsync(IBackupInfo backupInfo)
        {
            // Only the size update goes to the service, but the whole data model is passed.
            return new LocalBackupInfo(await _localDataService.UpdateBackupSizeAsync(backupInfo.ToBackupInfoData()));
        }

        public async Task<IBackupInfo> UpdateBackupNeedNotifyShouldReduceMailDataAsync(IBackupInfo backupInfo)
        {
            // Updates the notify-reduce-mail-data state and wraps the result.
            return new LocalBackupInfo(
                await _localDataService.UpdateBackupNeedNotifyShouldReduceMailDataAsync(
                    backupInfo.ToBackupInfoData()));
        }

        // 連絡先情報ご案内メールリスト登録
        public async Task<bool> CreateInfoAddressListAsync(IList<string> infoAddressList)
        {
            // Returns the service's success flag unchanged.
            return await _localDataService.CreateInfoAddressListAsync(infoAddressList);
        }

        // 連絡先情報ご案内メールリスト取得
        public async Task<IList<string>> GetInfoAddressListAsync()
        {
            // Returns the stored list unfiltered; GetInfoAddresses is the variant that drops
            // empties.
            return await _localDataService.GetInfoAddressListAsync();
        }

        // ユーザー定義プロフィールアイコンリスト登録
        public async Task<bool> CreateDefinedProfileIconListAsync(IEnumerable<IDefinedProfileIcon> definedProfileIcons)
        {
            // The conversion is lazy and runs when the service enumerates the sequence.
            return await _localDataService.CreateDefinedProfileIconListAsync(
                definedProfileIcons.Select(data => data.ToDeinedProfileIconData()));
        }

        // ユーザー定義リスト取得
        public async Task<IList<IDefinedProfileIcon>> GetDefinedProfileIconListAsync()
        {
            // Materialised into a list of wrappers.
            return (await _localDataService.GetDefinedProfileIconListAsync())
                   .Select(data => new LocalDefinedProfileIcon(data))
                   .Cast<IDefinedProfileIcon>()
                   .ToList();
        }

        // ユーザー定義プロフィールアイコンの登録済みファイル名を追加
        public async Task<IDefinedProfileIcon> RegisterDefinedProfileIconFileAsync(string address, string fileName)
        {
            var data = await _localDataService.RegisterDefinedProfileIconFileAsync(address, fileName);

            // Null when the service returns no entry for the address.
            return data != null ? new LocalDefinedProfileIcon(data) : default;
        }

        // アップデート情報作成
        public async Task<IUpdateInformation> CreateUpdateInformationAsync(IUpdateInformation updateInformationData)
        {
            // Converts, stores and wraps the update information.
            return new LocalUpdateInformation(await _localDataService.CreateUpdateInformationAsync(updateInformationData.ToUpdateInformationData()));
        }

        // アップデート情報取得
        public async Task<IUpdateInformation> GetUpdateInformationAsync()
        {
            var data = await _localDataService.GetUpdateInformationAsync();

            // A missing record gives null, unlike the settings-style reads below, which substitute
            // defaults.
            if (data == null)
                return null;

            return new LocalUpdateInformation(data);
        }

        // アップデート通知設定作成
        public async Task<INotifyUpdateSetting> CreateNotifyUpdateSettingAsync(IUpdateNotificationSettingsContainer container)
        {
            // Converts the container and wraps the stored setting.
            return new LocalNotifyUpdateSetting(await _localDataService.CreateNotifyUpdateSettingAsync(container.ToUpdateNotificationSettingsContainer()));
        }

        // アップデート通知設定取得
        public async Task<INotifyUpdateSetting> GetNotifyUpdateSettingAsync()
        {
            var data = await _localDataService.GetNotifyUpdateSettingAsync();

            // A missing record is replaced by a default NotifyUpdateSettingData, so callers never
            // receive null.
            if(data == null)
            {
                data = new NotifyUpdateSettingData();
            }

            return new LocalNotifyUpdateSetting(data);
        }

        // アプリケーション設定情報作成
        public async Task<ISettings> UpdateSettingsDataAsync(ISettingsContainer settingsContainer)
        {
            return new LocalSettings(
                await _localDataService.UpdateSettingsDataAsync(settingsContainer.ToSettingsContainer()));
        }

        // アプリケーション設定情報取得
        public async Task<ISettings> GetSettingsDataAsync()
        {
            // Also updates the static first-launch and last-launched-version values that every
            // LocalSettings user shares.
            var data = await _localDataService.GetSettingsDataAsync();

            // On a fresh store the result is IsFirstLaunch true plus default settings; once set,
            // the flag is not reset by later calls.
            if(data == null)
            {
                // この分岐にはいった場合、初回起動として判定する
                LocalSettings.IsFirstLaunch = true;
                data = new SettingsData();
            }
            else if(!LocalSettings.IsFirstLaunch.HasValue)
            {
                // この分岐に入った場合、キャッシュが空かつDBにデータが入っているので、初回起動フラグをOFFにしてキャッシュする
                LocalSettings.IsFirstLaunch = false;
            }

            // 起動検知用の内部チェック用バージョンの制御
            {
                // キャッシュが空の場合
                if(LocalSettings.LastLaunchedInternalVersion == null)
                {
                    // Records the version stored from the previous launch before it is
                    // overwritten; "" when none was stored.
                    LocalSettings.LastLaunchedInternalVersion = data.CurrentInternalVersion ?? "";

                    // Reads the running build's internal version, which is compared with the
                    // stored one.
                    var currentVersion = DependencyManager.Instance.Container.Resolve<IApplicationInformationUtil>().GetInternalVersion();

                    // 起動検知用の内部バージョンと現在のバージョンが異なったら
                    if (currentVersion != data.CurrentInternalVersion)
                    {
                        // DBを更新する
                        ISettingsContainer container = new SettingsContainerBuilder().CurrentInternalVersion(currentVersion).Build();

                        // Writes only CurrentInternalVersion; the returned data is ignored, so the
                        // local copy is patched next to match the store.
                        await _localDataService.UpdateSettingsDataAsync(container.ToSettingsContainer());

                        // 制御用データを更新する（DBのまま出力されてしまう
                        data.CurrentInternalVersion = currentVersion;
                    }
                }
            }

            // Wraps either the stored settings or the defaults, never null.
            return new LocalSettings(data);
        }

        // システム情報を作成
        public async Task<ISystemInfo> UpdateSystemInfoDataAsync(ISystemInfoContainer systemInfoContainer)
        {
            // Converts the container, stores it and wraps the result.
            return new LocalSystemInfo(
                await _localDataService.UpdateSystemInfoDataAsync(systemInfoContainer.ToSystemInfoContainer()));
        }

        // システム情報取得
        public async Task<ISystemInfo> GetSystemInfoDataAsync()
        {
            var data = await _localDataService.GetSystemInfoDataAsync();

            // A missing record becomes a default SystemInfoData, so callers never receive null.
            if(data == null)
            {
                data = new SystemInfoData();
            }

            return new LocalSystemInfo(data);
        }

        // デバイス情報を作成
        public async Task<IDeviceInformation> UpdateDeviceInformationAsync(IDeviceInformationContainer deviceInformationContainer)
        {
            // Converts the container, stores it and wraps the result.
            return new LocalDeviceInformation(
                await _localDataService.UpdateDeviceInformationAsync(deviceInformationContainer.ToDeviceInformationContainer()));
        }

        // デバイス情報取得
        public async Task<IDeviceInformation> GetDeviceInformationAsync()
        {
            var data = await _localDataService.GetDeviceInformationAsync();

            // A missing record becomes a default DeviceInformationData.
            if(data == null)
            {
                data = new DeviceInformationData();
            }

            return new LocalDeviceInformation(data);
        }

        /// <summary>
        /// DB情報を取得する
        /// </summary>
        public async Task<IDatabaseInformation> GetDatabaseInformationAsync()
        {
            var data = await _localDataService.GetDatabaseInformationAsync();

            // A missing record becomes a default DatabaseInformationData.
            if (data == null)
            {
                data = new DatabaseInformationData();
            }

            return new LocalDatabaseInformation(data);
        }

        /// <summary>
        /// データベース圧縮を行う
        /// </summary>
        public async Task<bool> DatabaseCompactionAsync()
        {
            // Returns the service's success flag from compaction.
            return await _localDataService.DatabaseCompactionAsync();
        }

        public Task PutOutBodyDataAsync(long timeount)
        {
            // Returns the service task directly; the timeout value is passed unchanged.
            return _localDataService.PutOutBodyDataAsync(timeount);
        }

        public async Task<IAutoReSendInfo> UpdateAutoReSendInfoAsync(IAutoReSendInfo autoSendInfoData)
        {
            // Converts, stores and wraps the auto resend info.
            return new LocalAutoReSendInfo(
                await _localDataService.UpdateAutoReSendInfoAsync(autoSendInfoData.ToAutoReSendInfoData()));
        }

        public async Task<IAutoReSendInfo> GetAutoReSendInfoAsync(long messageId)
        {
            // Looks up by message id and wraps the result without a null check.
            return new LocalAutoReSendInfo(await _localDataService.GetAutoReSendInfoAsync(messageId));
        }

        public async Task<IList<IAutoReSendInfo>> GetAllAutoReSendInfoAsync()
        {
            // Async form; GetAllAutoReSendInfo below does the same work synchronously.
            return (await _localDataService.GetAllAutoReSendInfoAsync())
                .Select(arg => new LocalAutoReSendInfo(arg))
                .Cast<IAutoReSendInfo>().ToList();
        }

        public IList<IAutoReSendInfo> GetAllAutoReSendInfo()
        {
            // Synchronous counterpart that calls the service's non-async list and wraps each
            // entry.
            return _localDataService.GetAllAutoReSendInfo()
                .Select(arg => new LocalAutoReSendInfo(arg))
                .Cast<IAutoReSendInfo>().ToList();
        }

        public async Task<bool> DeleteAutoReSendInfoAsync(long messageId)
        {
            // Deletes by message id and returns the service's flag.
            return await _localDataService.DeleteAutoReSendInfoAsync(messageId);
        }
        #endregion
    }
}
