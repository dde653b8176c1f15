/*
 * CommonDataStore forwards folder, message, attachment, filter, mail group, backup, settings and
 * resend operations to a store that IDataStoreFactory supplies afresh on each call. It uses
 * ResolveInstance(account) when an account is given and the parameterless ResolveInstance()
 * otherwise. Most calls are timed through TaskUtil.SetStopwatchAsync or a CustomStopwatch scope,
 * labelled with the class name and the method signature. Several changing operations report their
 * results through the IDataStoreMessagingCenter only after the store call returns. Rx methods
 * gather emitted items and notify once in Finally when the stream ends, and AccountManager
 * resolves account IDs for flag updates.
 */
namespace BelriVo.Core.DataStore
{
	using BelriVo.Core;
	using BelriVo.Core.Data;
	using BelriVo.Core.Common.DataStore;
	using BelriVo.Core.Dependency;
	using BelriVo.Core.Utility;
	using System.Collections.Generic;
	using System.Reactive.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using BelriVo.Core.Common.Utility;
	using System.Linq;
	using System;
	using BelriVo.Core.Notification;
	using Unity;

	/// <summary>
	/// Title		共通データストアクラス
	/// Summary		データストアに関する処理を実装する
	/// </summary>
	public class CommonDataStore
    {
        #region プロパティ

        /// <summary>
        /// データストアファクトリー
        /// </summary>
        private IDataStoreFactory _dataStoreFactory { get; }

        /// <summary>
        /// データストア通知センター
        /// </summary>
		private IDataStoreMessagingCenter _messagingCenter { get; }

        /// <summary>
        /// アカウント管理
        /// </summary>
        private AccountManager _accountManager;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
		public CommonDataStore()
		{
			// The parameterless constructor takes the factory from the shared DependencyManager
			// container, so that container must already hold an IDataStoreFactory registration
			// when this runs; Unity's Resolve throws if it cannot build one.
			_dataStoreFactory = DependencyManager.Instance.Container.Resolve<IDataStoreFactory>();
			// Without an injected center, each instance makes its own DataStoreMessagingCenter,
			// and every Notify call in this class goes through that object.
			_messagingCenter = new DataStoreMessagingCenter();
            // AccountManager backs GetAccountAsync, which UpdateMessageFlagsRx uses to turn the
            // account IDs carried in flag containers into account objects.
            _accountManager = new AccountManager();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="factory">ファクトリ</param>
        /// <param name="messagingCenter">通知センター</param>
        public CommonDataStore(IDataStoreFactory factory, IDataStoreMessagingCenter messagingCenter)
        {
            // Injecting both the factory and the messaging center lets a caller route store calls
            // and change notifications to implementations of its own; only the account manager is
            // still created here.
            _dataStoreFactory = factory;
            _messagingCenter = messagingCenter;
            _accountManager = new AccountManager();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="factory">ファクトリ</param>
        public CommonDataStore(IDataStoreFactory factory)
        {
            // Only the factory is injected; the messaging center and the account manager are
            // created new, as in the parameterless constructor.
            _dataStoreFactory = factory;
            _messagingCenter = new DataStoreMessagingCenter();
            _accountManager = new AccountManager();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="factory">ファクトリ</param>
        /// <param name="accountManager">アカウント管理</param>
        public CommonDataStore(IDataStoreFactory factory, AccountManager accountManager)
        {
            // Here the caller supplies the account manager, so GetAccountAsync and therefore
            // UpdateMessageFlagsRx look accounts up through that instance, while the messaging
            // center is still created new.
            _dataStoreFactory = factory;
            _messagingCenter = new DataStoreMessagingCenter();
            _accountManager = accountManager;
        }

        #endregion

        #region 初期化系メソッド

        /// <summary>
        /// メッセージデータビルダー取得処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>メッセージデータビルダー</returns>
        public IMessageBuilder GetMessageBuilder(IAccount account)
        {
            // The factory is asked for the account's store, and the same account is passed on to
            // the builder call, so the store and the builder both work against that account.
            return _dataStoreFactory.ResolveInstance(account).GetMessageBuilder(account);
        }

        /// <summary>
        /// フォルダデータビルダー取得処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>フォルダデータビルダー</returns>
        public IFolderBuilder GetFolderBuilder(IAccount account)
        {
            // Same route as GetMessageBuilder: the account selects the store and is then handed to
            // that store's GetFolderBuilder.
            return _dataStoreFactory.ResolveInstance(account).GetFolderBuilder(account);
        }

        /// <summary>
        /// 絞込みデータビルダー取得処理
        /// </summary>
        /// <param name="srcFilter">絞込みデータ</param>
        /// <returns>絞込みデータビルダー</returns>
        public IFilterBuilder GetFilterBuilder(IFilter srcFilter = null)
        {
            // No account is involved, so the parameterless ResolveInstance is used; srcFilter
            // defaults to null and reaches the store's GetFilterBuilder unchanged.
            return _dataStoreFactory.ResolveInstance().GetFilterBuilder(srcFilter);
        }
        #endregion

        #region 添付ファイル操作系

        /// <summary>
        /// Hands out a fresh AttachmentBuilder on every call without consulting the factory or any
        /// store.
        /// </summary>
        public AttachmentBuilder GetAttachmentBuilder(IAccount account)
        {
            return new AttachmentBuilder();
        }

        #endregion

        #region フォルダ操作系メソッド

        /// <summary>
        /// 指定したフォルダIDからアカウントを取得する
        /// </summary>
        /// <param name="folderId">フォルダID</param>
        /// <returns>アカウントデータ</returns>
        public async Task<IAccount> GetAccountByFolderId(long folderId)
        {
            // The store call runs while the argument list is evaluated, so the lookup has already
            // started before SetStopwatchAsync receives its task; the label names the class and
            // this overload's signature.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetAccountByFolderId) + "(long folderId)",
                _dataStoreFactory.ResolveInstance().GetAccountByFolderId(folderId));
        }

        /// <summary>
        /// フォルダ作成処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="data">フォルダデータ</param>
        /// <param name="syncRemote">リモートソース同期フラグ</param>
        /// <returns>作成したフォルダ</returns>
        public async Task<IList<IFolder>> CreateFolderAsync(
            IAccount account,
            IList<IFolder> data,
            bool syncRemote = false)
        {
            // The account's store creates the folders, with syncRemote (false by default) passed
            // through to control whether the remote side is updated as well.
            var result = await TaskUtil.SetStopwatchAsync(
                             nameof(CommonDataStore),
                             nameof(CreateFolderAsync) + "(IAccount account, IList<IFolder> data, bool syncRemote = false)",
                             _dataStoreFactory.ResolveInstance(account).CreateFolderAsync(data, syncRemote));
            // Listeners hear of the new folders only after the await succeeds; if the store
            // throws, the exception propagates and no notification is sent. The list announced is
            // the store's returned folders, not the input data.
            _messagingCenter.NotifyAddFolders(result);
            return result;
        }

        /// <summary>
        /// フォルダ取得処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <returns>取得したフォルダの一覧</returns>
        public async Task<IList<IFolder>> GetFolderListAsync(IAccount account)
        {
            // The account is used twice: once to pick the store and again as the argument of that
            // store's GetFolderListAsync.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetFolderListAsync) + "(IAccount account)",
                _dataStoreFactory.ResolveInstance(account).GetFolderListAsync(account));
        }

        /// <summary>
        /// フォルダ取得処理
        /// </summary>
        /// <param name="folderIds">フォルダID一覧</param>
        /// <returns>取得したフォルダの一覧</returns>
        public async Task<IList<IFolder>> GetFolderListAsync(IList<long> folderIds)
        {
            // The using scope spans every awaited call below, because this overload makes one
            // lookup plus one store call per pair instead of a single wrapped task.
            using (new CustomStopwatch(nameof(CommonDataStore), nameof(GetFolderListAsync) + "(IList<long> folderIds)"))
            {
                // The parameterless store turns the requested folder IDs into pairs; Item2 selects
                // the per-account store and Item1 is what that store's GetFolderListAsync
                // receives.
                var accounts = await _dataStoreFactory.ResolveInstance()
                                                      .GetAccountAndFolderIdList(folderIds);

                IList<IFolder> result = new List<IFolder>();

                // Pairs are handled one after another, each awaited before the next starts, so
                // result order follows pair order. For two pairs returning 3 and 2 folders, the
                // result holds 5 folders with the first pair's 3 first.
                foreach (var nestaccount in accounts)
                {
                    var folders = await _dataStoreFactory.ResolveInstance(nestaccount.Item2)
                                      .GetFolderListAsync(nestaccount.Item1);

                    // Concat followed by ToList builds a new list on each pass rather than adding
                    // in place; with no pairs at all, the empty starting list is what comes back.
                    result = result.Concat(folders).ToList();
                }

                return result.ToList();
            }
        }

        /// <summary>
        /// フォルダのメッセージ数リストを取得する
        /// </summary>
        /// <param name="folderIds">取得対象のフォルダID</param>
        /// <returns>フォルダのメッセージ数リスト</returns>
        public async Task<IList<IFolderMessageCount>> GetFolderMessageCountListAsync(IList<long> folderIds)
        {
            // Counts for all the given folder IDs come from the parameterless store in a single
            // call, with no account needed.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetFolderMessageCountListAsync) + "(IList<long> folderIds)",
                _dataStoreFactory.ResolveInstance().GetFolderMessageCountListAsync(folderIds));
        }

        /// <summary>
        /// フォルダ取得処理
        /// </summary>
        /// <param name="folderId">フォルダID</param>
        /// <returns>取得したフォルダ</returns>
        public async Task<IFolder> GetFolderAsync(long folderId)
        {
            // This label is the bare method name, without the parameter list that most other
            // labels carry.
            using (new CustomStopwatch(nameof(CommonDataStore), nameof(GetFolderAsync)))
            {
                // A folder ID alone does not say which account's store holds it, so the owning
                // account is found first through the parameterless store.
                var account = await _dataStoreFactory.ResolveInstance().GetAccountByFolderId(folderId);

                if (account != null)
                {
                    return await _dataStoreFactory.ResolveInstance(account).GetFolderAsync(folderId);
                }

                // An ID with no owning account yields null instead of an exception; when an
                // account is found, the result is whatever its store's GetFolderAsync returns.
                return null;
            }
        }

        /// <summary>
        /// 指定したフォルダIDのフォルダ削除処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderIds">フォルダ</param>
        /// <param name="syncRemote">リモートへの反映有無</param>
        /// <returns>削除したフォルダID</returns>
        public async Task<IList<long>> DeleteFolderAsync(
            IAccount account,
            List<long> folderIds,
            bool syncRemote = false)
        {
            // No stopwatch wraps this call. The store returns one result carrying both the deleted
            // folder IDs and the IDs of messages removed with those folders.
            var result
                = await _dataStoreFactory.ResolveInstance(account).DeleteFolderAsync(
                      folderIds,
                      syncRemote);

            // Folder deletions are announced before message deletions, and both go out only after
            // the store call has completed without throwing.
            _messagingCenter.NotifyDeleteFolders(result.FolderIds);
            _messagingCenter.NotifyDeleteMessages(result.MessageIds);

            // Only the folder IDs reach the caller; the message IDs serve just the deletion
            // notification above.
            return result.FolderIds;
        }

        /// <summary>
        /// フォルダ名変更処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folder">フォルダデータ</param>
        /// <param name="newFolderName">変更内容</param>
        /// <param name="syncRemote">リモートソース同期フラグ</param>
        /// <returns>成否</returns>
        public async Task<bool> RenameFolderAsync(
            IAccount account,
            IFolder folder,
            string newFolderName,
            bool syncRemote = false)
        {
            // The store returns the renamed folder, or null when nothing was renamed; syncRemote
            // defaults to false.
            var result = await _dataStoreFactory.ResolveInstance(account).RenameFolderAsync(
                             folder,
                             newFolderName,
                             syncRemote);

            // A null result sends no notification and makes the method return false; a folder is
            // wrapped in a one-item list because NotifyUpdateFolders takes a list.
            if (result != null)
            {
                var resultlist = new List<IFolder>()
                {
                    result
                };

                _messagingCenter.NotifyUpdateFolders(resultlist);
            }

            return result != null;
        }

        /// <summary>
        /// フォルダの未読数 (ローカルで計算せず、 remote のものを表示する時に利用)を更新する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderList">フォルダリスト</param>
        /// <param name="remoteUnreadCountList">リモートの未読数リスト</param>
        /// <returns>更新結果</returns>
        public async Task<IList<IFolder>> UpdateRemoteUnreadCountAsync(
            IAccount account,
            IList<IFolder> folderList,
            IList<int> remoteUnreadCountList)
        {
            // folderList and remoteUnreadCountList go to the account's store unchanged; how
            // entries of the two lists are matched is left to that store.
            var result = await _dataStoreFactory.ResolveInstance(account)
                                                .UpdateRemoteUnreadCountAsync(
                                                     folderList,
                                                     remoteUnreadCountList);

            // A null result skips the notification and is returned to the caller as null; a
            // non-null list is announced whole as folder updates.
            if (result != null)
            {
                _messagingCenter.NotifyUpdateFolders(result);
            }

            return result;
        }
        
        /// <summary>
        /// フォルダのメールグループモードを更新する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderId">フォルダID</param>
        /// <param name="isMailGroupMode">更新値</param>
        /// <returns>成否</returns>
        public async Task<bool> UpdateIsMailGroupModeOnFolderAsync(
            IAccount account,
            long folderId,
            bool isMailGroupMode)
        {
            // Same shape as RenameFolderAsync: the store returns the updated folder or null, and
            // the boolean result reports only whether it was non-null.
            var result = await _dataStoreFactory.ResolveInstance(account)
                                                .UpdateIsMailGroupModeOnFolderAsync(folderId, isMailGroupMode);
            if (result != null)
            {
                var resultlist = new List<IFolder>()
                {
                    result
                };

                _messagingCenter.NotifyUpdateFolders(resultlist);
            }

            return result != null;
        }

        /// <summary>
        /// フォルダ更新処理
        /// </summary>
        /// <param name="folderContainer">フォルダ更新情報</param>
        /// <returns>更新されたフォルダリスト</returns>
        public Task<IList<IFolder>> UpdateFolderAsync(IEnumerable<IFolderUpdateContainer> folderContainer)
        {
            // Not async: the wrapped task is returned directly, and no folder update notification
            // is sent here, unlike rename or mail group mode changes. An exception thrown while
            // starting the store call is thrown from this method itself.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateFolderAsync) + "(IEnumerable<IFolderUpdateContainer> folderContainer)",
                _dataStoreFactory.ResolveInstance().UpdateFolderAsync(folderContainer));
        }

        /// <summary>
        /// フォルダ更新情報ビルダー取得処理
        /// </summary>
        /// <param name="folderId">フォルダID</param>
        /// <returns>フォルダ更新情報</returns>
        public async Task<FolderUpdateContainerBuilder> GetFolderUpdateContainerBuilderAsync(long folderId)
        {
            // The account is looked up from the folder ID through the parameterless store and then
            // passed as returned to pick the store that builds the container.
            var account = await _dataStoreFactory.ResolveInstance().GetAccountByFolderId(folderId);

            return _dataStoreFactory.ResolveInstance(account).GetFolderUpdateContainerBuilder(folderId);
        }

        #endregion

        #region メッセージ操作系メソッド

        /// <summary>
        /// Reads distribution entries for the given folders from the parameterless store; the task
        /// is returned without awaiting, timed under the class and signature label.
        /// </summary>
        public Task<IList<IDistribution>>
            GetDistributionListAsync(IEnumerable<long> folderIds)
        {
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetDistributionListAsync) + "(IEnumerable<long> folderIds)",
                _dataStoreFactory.ResolveInstance().GetDistributionListAsync(folderIds));
        }

        public Task<IDistributionResult> DistributeMessageAsync(IMessage message)
        {
            // The message goes to the parameterless store, which reports the outcome as an
            // IDistributionResult; nothing is announced here.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(DistributeMessageAsync) + "(IMessage message)",
                _dataStoreFactory.ResolveInstance().DistributeMessageAsync(message));
        }

        /// <summary>
        /// Distributes the messages of sourceFolders and moves each successfully distributed
        /// message into the folder the store chose, returning how many passed the success filter.
        /// The store's stream is cut into batches of unit items, each batch starting its own move
        /// task; the returned task completes once the stream has ended and every move task has
        /// finished. unit must be positive, since Rx Buffer rejects a count of zero or less.
        /// </summary>
        public Task<int> DistributeFolderAsync(
            IAccount account,
            IList<long> sourceFolders,
            int unit,
            CancellationToken cancellationToken)
        {
            // The stopwatch scope ends as soon as Task.Run hands back its task, so it times only
            // starting the work, not the distribution itself.
            using (new CustomStopwatch(
                nameof(CommonDataStore),
                nameof(DistributeFolderAsync) + "(IAccount account, IList<long> sourceFolders, CancellationToken cancellationToken)"))
            {
                // Move tasks from every batch are collected here; lock (tasks) guards the list
                // because batches are handled on stream callbacks while the final wait reads it.
                var tasks = new List<Task>();
                // The cast picks the Task.Run overload taking an async delegate, whose Task<int>
                // completes with the inner count instead of wrapping a nested task.
                return Task.Run((Func<Task<int>>)(async () =>
                    {
                        // tcs turns the end of the stream into something awaitable: it receives
                        // num when the stream terminates, or the stream's exception on error.
                        var tcs = new TaskCompletionSource<int>();
                        // num counts messages that passed the success filter in each batch, not
                        // messages the moves report as moved.
                        var num = 0;

                        // The store is resolved once for the account and used for the whole
                        // stream.
                        var dataStore = _dataStoreFactory.ResolveInstance(account);

                        // One filter condition container is fetched up front and shared by every
                        // MoveMessageAsync call this run makes.
                        IFilterConditionContainer container = GetFilterConditionContainer();

                        // Finally sits before Buffer, so it runs when the source stream
                        // terminates; TrySetResult and TrySetException succeed only on the first
                        // call to tcs, so whichever arrives first fixes its outcome. The
                        // cancellation token goes only to DistributeFolderRx.
                        dataStore.DistributeFolderRx(sourceFolders, cancellationToken)
                            .Finally(() => tcs.TrySetResult(num))
                            .Buffer(unit)
                            .Subscribe(results =>
                            {
                                // A tuple is moved only if it has a message, its result is Success
                                // and a destination folder is set. Example: a batch of 50 with 40
                                // successes aimed at 3 folders leaves 40 messages.
                                var messages = results.Where(arg => arg.Item1 != null && arg.Item2?.DistributionResult == DistributionResult.Success && arg.Item2.Folder != null).ToList();
                                // Moves for this batch run on their own task so the stream
                                // callback can return; tasks of different batches may run at the
                                // same time, while folders within one batch are moved one after
                                // another.
                                var task = Task.Run(async () =>
                                {
                                    // Grouping by destination folder ID makes one MoveMessageAsync
                                    // call per folder, using the first entry's Folder as the
                                    // target for the whole group; the 40 messages in 3 folders
                                    // become 3 calls.
                                    foreach (var group in messages.GroupBy(arg => arg.Item2.Folder.FolderId))
                                    {
                                        // syncRemote is true and UIDs are not cleared; because
                                        // this goes through MoveMessageAsync, each group also
                                        // raises a move notification.
                                        await MoveMessageAsync(
                                            account,
                                            group.Select(arg => arg.Item1).ToList(),
                                            group.FirstOrDefault().Item2.Folder,
                                            true, ClearUidFlag.NotClear,
                                            container).ConfigureAwait(false);
                                    }
                                });
                                lock (tasks)
                                {
                                    tasks.Add(task);
                                }

                                // The count grows when the task is started, not when it finishes;
                                // in the example num rises by 40 whatever the moves later return.
                                num += messages.Count();
                            }, ex => tcs.TrySetException(ex));
                        // Waiting here first lets the stream run to its end; if the stream failed,
                        // this await throws and the collected move tasks are never waited for.
                        var count = await tcs.Task;
                        // This waits for every move task added by the stream, under the same lock
                        // the callbacks use to add them.
                        lock (tasks)
                        {
                            // Task.WaitAll blocks this thread until all moves finish and, if any
                            // move task faulted, throws an AggregateException that faults the
                            // returned task.
                            Task.WaitAll(tasks.ToArray());
                        }
                        // count is the value tcs received, which is num as it stood when the
                        // stream terminated.
                        return count;
                    }));
            }
        }

        #endregion

        #region 重複処理系

        /// <summary>
        /// Uses the parameterless store even though an account ID is given; the ID travels to the
        /// store as an ordinary argument alongside the conditions.
        /// </summary>
        public Task<IList<IDuplicationResult>>
            GetDuplicateConditionsAsync(int accountId, IList<FieldConditionData> conditions)
        {
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetDuplicateConditionsAsync) + "(IList<FieldConditionData> conditions)",
                _dataStoreFactory.ResolveInstance().GetDuplicateConditionsAsync(accountId, conditions));
        }
        #endregion


        #region メッセージ取得処理

        /// <summary>
        /// 指定したフォルダのメッセージ数を返却する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderId">フォルダID</param>
        /// <returns>メッセージ数</returns>
        public async Task<int> GetMessageCountAsync(IAccount account, long folderId)
        {
            // The count comes straight from the account's store, with no stopwatch and no
            // notification.
            return await _dataStoreFactory.ResolveInstance(account).GetMessageCountAsync(folderId);
        }

        /// <summary>
        /// 指定したアカウントのメッセージを指定のフォルダから返却する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderId">フォルダID</param>
        /// <param name="num">取得数</param>
        /// <param name="messageIdFilter">取得しないメッセージのメッセージID (除外対象)</param>
        /// <param name="option">オプション</param>
        /// <param name="olderTo">古い上限日付</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>メッセージリスト</returns>
        public IObservable<IMessage> GetMessageRx(
            IAccount account,
            long folderId,
            int num = int.MaxValue,
            HashSet<long> messageIdFilter = null,
            IMessageLoadOption option = null,
            long olderTo = 0,
            CancellationToken token = default(CancellationToken))
        {
            // The stopwatch scope closes when the observable is returned, so it times building the
            // stream, not any work done after subscription.
            using (new CustomStopwatch(
                nameof(CommonDataStore),
                nameof(GetMessageRx) + "(IAccount account, long folderId, int num, IMessageLoadOption option = null, long olderTo = 0, CancellationToken token = default(CancellationToken))"))
            {
                // num defaults to int.MaxValue and olderTo to 0; messageIdFilter lists message IDs
                // to leave out, and all of these go to the account's store unchanged.
                return _dataStoreFactory.ResolveInstance(account).GetMessageRx(folderId, num, messageIdFilter, option, olderTo, token).Finally(() =>
                {
                });
            }
        }

        /// <summary>
        /// 指定したアカウントのメッセージを指定のフォルダ・経過日数から返却する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="numOfExpireDays">経過日数</param>
        /// <param name="folderId">スパムフォルダID</param>
        /// <param name="expireDateUsingType">期限切れ日付の判定方法種別</param>
        /// <param name="option">メッセージ取得オプション</param>
        /// <returns>メッセージリスト</returns>
        public IObservable<IMessage> GetMessageRxByExpireDays(
            IAccount account,
            int numOfExpireDays,
            long folderId,
            ExpireDateUsingType expireDateUsingType = ExpireDateUsingType.None,
            IMessageLoadOption option = null)
        {
            // No stopwatch here; expireDateUsingType defaults to None and is passed on together
            // with numOfExpireDays, the folder ID and the load option.
            return _dataStoreFactory.ResolveInstance(account).GetMessageRxByExpireDays(numOfExpireDays, folderId, expireDateUsingType, option);
        }

        /// <summary>
        /// 指定したアカウント・フォルダのメッセージをUIDから返却する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderId">フォルダID</param>
        /// <param name="uids">UIDリスト</param>
        /// <returns>メッセージリスト</returns>
        public IObservable<IMessage> GetMessageByUidRx(
            IAccount account,
            long folderId,
            IList<long> uids)
        {
            // The UIDs are looked up within the one given folder of the account's store, and the
            // stream is returned without timing.
            return _dataStoreFactory.ResolveInstance(account).GetMessageByUidRx(folderId, uids);
        }

        /// <summary>
        /// beforeDate defaults to long.MaxValue, the largest long, and both date bounds reach the
        /// parameterless store as given.
        /// </summary>
        public Task<IEnumerable<IUidData>>
            GetUidListInFolderAsync(long folderId, long afterDate, long beforeDate = long.MaxValue)
        {
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetUidListInFolderAsync) + "(long folderId, long afterDate, long beforeDate = long.MaxValue)",
                _dataStoreFactory.ResolveInstance().GetUidListInFolderAsync(folderId, afterDate, beforeDate));
        }

        public Task<IEnumerable<IUidData>> GetBodyStructureUnReceivedAsync(long folderId, int num)
        {
            // The label interpolates num, so each timing entry records the requested count; for
            // num 20 it ends with "int num = 20)".
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                $"{nameof(GetBodyStructureUnReceivedAsync)}(long folderId, int num = {num})",
                _dataStoreFactory.ResolveInstance().GetBodyStructureUnReceivedAsync(folderId, num));
        }

        public Task<IEnumerable<IUidData>> GetAllPartUnReceivedAsync(long folderId, long date, int num)
        {
            // As above, only num is written into the label; the date is passed to the store but
            // not recorded.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                $"{nameof(GetAllPartUnReceivedAsync)}(long folderId, long date, int num = {num})",
                _dataStoreFactory.ResolveInstance().GetAllPartUnReceivedAsync(folderId, date, num));
        }

        #endregion

        #region メッセージ登録系メソッド

        /// <summary>
        /// メッセージ登録処理(Rx)
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="originalMessages">メッセージリスト</param>
        /// <param name="syncRemote">リモートソース同期フラグ</param>
        /// <returns>ストリーム</returns>
        public IObservable<IMessage> AddMessageRx(
			IAccount account,
			IList<IMessage> originalMessages,
			bool syncRemote = false)
		{
			// Added messages are gathered as the store's stream emits them and announced in one
			// NotifyAddMessages call when the stream terminates.
			using (new CustomStopwatch(nameof(CommonDataStore), nameof(AddMessageRx)))
			{
                // result is created once per call, so if the returned observable is subscribed
                // more than once, every subscription appends to this same list.
                var result = new List<IMessage>();
                // Do records each message before it reaches the subscriber; Finally runs on
                // completion, error or disposal, so messages added before a failure are still
                // announced.
                return _dataStoreFactory.ResolveInstance(account)
                                        .AddMessageRx(account, originalMessages, syncRemote)
                                        .Do(obj => result.Add(obj))
                                        .Finally(() => _messagingCenter.NotifyAddMessages(result));
			}
		}

        /// <summary>
        /// メッセージID取得処理
        /// </summary>
        /// <param name="msgIds">メッセージIDリスト</param>
        /// <param name="option">オプション</param>
        /// <returns>IObservable<IMessage></returns>
        public IObservable<IMessage> GetMessageRx(IList<long> msgIds, IMessageLoadOption option = null)
        {
            // Loads messages by their IDs through the parameterless store, so no account is
            // needed; the stopwatch covers only building the observable.
            using (new CustomStopwatch(nameof(CommonDataStore), nameof(GetMessageRx) + "(IList<long> msgIds, IMessageLoadOption option = null)"))
            {
                return _dataStoreFactory.ResolveInstance().GetMessageRx(msgIds,option).Finally(() =>
                {
                });
            }
        }

        /// <summary>
        /// 複数フォルダのメッセージ取得処理
        /// </summary>
        public IObservable<IMessage> GetMessagesRxFolderIds(HashSet<long> folderIds, int num, HashSet<long> messageIdFilter = null, IMessageLoadOption option = null, long olderTo = 0)
        {
            // Reads from several folders in one stream through the parameterless store; num,
            // messageIdFilter, option and olderTo pass through unchanged.
            return _dataStoreFactory.ResolveInstance().GetMessagesRxFolderIds(folderIds, num, messageIdFilter, option, olderTo);
        }

        /// <summary>
        /// メッセージ再読み込み
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="messages">メッセージ一覧</param>
        public Task ReloadMessage(IAccount account, IList<IMessage> messages)
        {
            // The reload runs against the given account's store and raises no update notification.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(ReloadMessage) + "(IAccount account, IList<IMessage> messages)",
                _dataStoreFactory.ResolveInstance(account).ReloadMessage(messages));
        }
        #endregion

        #region メッセージ更新系メソッド

        public MessageUpdateContainerBuilder GetMessageUpdateBuilder(IAccount account, long messageId)
        {
            // The update builder comes from the account's store for one message ID, with no
            // stopwatch involved.
            return _dataStoreFactory.ResolveInstance(account).GetMessageUpdateBuilder(messageId);
        }

        public Task<IMessage> UpdateDraftMessageAsync(
            IAccount account,
            IMessageUpdateContainer messageUpdateContainer,
            bool syncRemote)
        {
            // The body runs on the thread pool through Task.Run, and the Task<IMessage> it
            // produces is what the caller awaits.
            return Task.Run(
                async () =>
                {
                    var result = await _dataStoreFactory.ResolveInstance(account).UpdateDraftMessageAsync(
                                     account,
                                     messageUpdateContainer,
                                     syncRemote);
                    // Only a non-null draft is announced, as a one-item list; a null result is
                    // still returned to the caller.
                    if (result != null)
                    {
                        _messagingCenter.NotifyUpdateMessages(new List<IMessage>() { result });
                    }

                    // Awaiting Task.FromResult completes at once, so this line simply yields
                    // result.
                    return await Task.FromResult(result);
                });
        }


        public Task<IList<IMessage>>
            UpdateIsBodyStructureReceivedAsync(
                IAccount account,
                IList<IMessage> messages,
                bool isBodyStructureReceived)
        {
            // Sets the body-structure-received value on the given messages in the account's store;
            // no update notification is sent.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateIsBodyStructureReceivedAsync) + "(IAccount account, IList<IMessage> messages, bool isBodyStructureReceived)",
                _dataStoreFactory.ResolveInstance(account).UpdateIsBodyStructureReceivedAsync(
                    messages,
                    isBodyStructureReceived));
        }

        #region メッセージフラグ更新系

        /// <summary>
        /// メッセージフラグ更新処理(Rx)
        /// </summary>
        /// <param name="flagsContainers">フラグ更新値リスト</param>
        /// <param name="syncRemote">リモートソース同期フラグ</param>
        /// <returns>IObservable<IMessage></returns>
        public IObservable<IMessage> UpdateMessageFlagsRx(
			IList<IFlagsContainer> flagsContainers,
			bool syncRemote = false)
		{
			// The platform notification service is resolved from the DI container on every call.
			var platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
			// Only containers whose Read equals true lead to cancellation, each producing a
			// NewMessage container for its message ID. Example: of three containers where only one
			// marks message 42 read, one notification for 42 is cancelled.
			var receiveContainers = flagsContainers.Where(arg => arg.Read == true).ToList()
													.Select(arg => new NotificationContainerBuilder(NotificationType.NewMessage).MessageId(arg.MessageId).Build()).ToList();
			// Cancellation happens here, when the method is called, not when the returned stream
			// is subscribed.
			platformNotificationService.Cancel(receiveContainers);

            // result is one list shared by every account group below; each group's Finally passes
            // the list as it stands then to NotifyUpdateMessages, which can include messages from
            // other groups.
            var result = new List<IMessage>();
            // Starting from an empty observable lets each group be merged in; with no containers,
            // or none whose account is found, the returned stream completes without items.
            var observalbes = Observable.Empty<IMessage>();
            // Containers are grouped by AccountId so that each account's flags go to that
            // account's own store in one call.
            foreach (var group in flagsContainers
                .Select(arg => new
                {
                    MessageId = arg.MessageId,
                    AccountId = arg.AccountId,
                    FlagContainer = arg
                })
                .ToList()
                .GroupBy(arg => arg.AccountId))
            {
                // The stopwatch scope wraps each group's account lookup and stream setup, not the
                // later flag updates.
                using (new CustomStopwatch(nameof(CommonDataStore), nameof(UpdateMessageFlagsRx)))
                {
                    // GetAccountAsync is virtual, so a subclass can change how account IDs are
                    // resolved here; TaskUtil.GetResult yields the account value while this method
                    // is still building the stream.
                    var account = TaskUtil.GetResult(() => GetAccountAsync(group.Key));
                    // A group whose account cannot be found is skipped, and its containers are not
                    // sent to any store.
                    if (account == null)
                    {
                        continue;
                    }

                    // The anonymous wrapper is unwrapped back to the original flag containers of
                    // this account.
                    var r = group.Select(arg => arg.FlagContainer).ToList();
                    // syncRemote applies to every account group alike; Do adds each updated
                    // message to the shared result list.
                    var observalbe = _dataStoreFactory.ResolveInstance(account)
                        .UpdateMessageFlagsRx(r, syncRemote)
                                            .Do(obj => result.Add(obj))
                                            .Finally(() => _messagingCenter.NotifyUpdateMessages(result));
                    // Merge passes on items from all account streams as they arrive, so output
                    // order across accounts does not follow group order.
                    observalbes = Observable.Merge(observalbes, observalbe);
                }
            }

            return observalbes;
		}

		#endregion

		#endregion

		#region メッセージ削除系メソッド

		/// <summary>
		/// アカウント取得の共通処理
		/// </summary>
		/// <param name="accountId">アカウントID</param>
		public virtual async Task<IAccount> GetAccountAsync(int accountId)
		{
			// The account comes from AccountManager.GetAccount, not from the store factory;
			// subclasses may override this lookup.
			return await TaskUtil.SetStopwatchAsync(
				nameof(CommonDataStore),
				nameof(GetAccountAsync) + "(int accountId)",
				_accountManager.GetAccount(accountId));
		}

		/// <summary>
		/// 絞込み条件コンテナ取得処理
		/// </summary>
		/// <returns>絞込み条件コンテナ</returns>
		public IFilterConditionContainer GetFilterConditionContainer()
		{
			// A container is requested from the parameterless store with a null argument;
			// DistributeFolderAsync fetches one this way and reuses it for every move.
			return _dataStoreFactory.ResolveInstance().GetFilterConditionContainer(null);
		}

		/// <summary>
		/// メッセージ本文更新処理(Rx)
		/// </summary>
		/// <param name="account">アカウント</param>
		/// <param name="originalMessage">メッセージ</param>
		/// <param name="container">絞込み条件コンテナ</param>
		/// <returns>ストリーム</returns>
		public IObservable<IMessage> UpdateMessageBodyRx(
			IAccount account,
			IMessage originalMessage,
			IFilterConditionContainer container = null)
		{
			// Same collect-then-notify pattern as AddMessageRx, but the messages are announced as
			// updates; container defaults to null and goes to the store as given.
			using (new CustomStopwatch(nameof(CommonDataStore), nameof(UpdateMessageBodyRx) + "(IAccount account, IMessage originalMessage)"))
			{
				// One list per call; Finally announces whatever the stream emitted before it
				// ended, whether it completed, failed or was disposed.
				var result = new List<IMessage>();
				return _dataStoreFactory.ResolveInstance(account)
										.UpdateMessageBodyRx(originalMessage, container)
										.Do(obj => result.Add(obj))
										.Finally(() => _messagingCenter.NotifyUpdateMessages(result));
			}
		}

		/// <summary>
		/// メッセージ削除処理
		/// </summary>
		/// <param name="account">アカウント</param>
		/// <param name="messages">メッセージ</param>
		/// <param name="syncRemote">リモートへの反映有無</param>
		/// <returns>削除したメッセージID</returns>
		public async Task<IList<long>> DeleteMessagesAsync(
			IAccount account,
			IList<IMessage> messages,
			bool syncRemote = false)
		{
			// New-message notifications for every passed message are cancelled before the store
			// deletes anything, so they stay cancelled even if deletion then fails.
			var platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
			// Unlike UpdateMessageFlagsRx, no condition applies: one NewMessage container is built
			// per message, so three messages give three cancellations.
			var receiveContainers = messages.Select(arg => new NotificationContainerBuilder(NotificationType.NewMessage).MessageId(arg.MessageId).Build()).ToList();
			platformNotificationService.Cancel(receiveContainers);
			
            // The store decides which IDs were actually deleted; that list, not the input, is what
            // gets announced and returned.
            IList<long> delMsgIds = await TaskUtil.SetStopwatchAsync(
                                        nameof(CommonDataStore),
                                        nameof(DeleteMessagesAsync) + "(IAccount account, IList<IMessage> messages, bool syncRemote = false)",
                                        _dataStoreFactory.ResolveInstance(account)
                                                         .DeleteMessagesAsync(account, messages, syncRemote));
            // Sent only after the await succeeds; an exception from the store skips the
            // notification.
            _messagingCenter.NotifyDeleteMessages(delMsgIds);
            return delMsgIds;
		}

		#endregion

		#region メッセージ移動系メソッド

		/// <summary>
		/// メッセージ移動処理
		/// </summary>
		/// <param name="account">アカウント</param>
		/// <param name="messages">メッセージ</param>
		/// <param name="dstFolder">フォルダ</param>
		/// <param name="syncRemote">リモートへの反映有無</param>
		/// <param name="clearUidFlag">Uid削除フラグ</param>
		/// <param name="container">絞込み条件コンテナ</param>
		/// <returns>移動したメッセージ</returns>
		public async Task<IList<IMessage>> MoveMessageAsync(
			IAccount account,
			IList<IMessage> messages,
			IFolder dstFolder,
			bool syncRemote = false,
			ClearUidFlag clearUidFlag = ClearUidFlag.NotClear,
            IFilterConditionContainer container = null)
        {
            // All options pass through to the account's store: syncRemote defaults to false,
            // clearUidFlag to NotClear and container to null; DistributeFolderAsync calls this
            // with syncRemote true.
            var result = await TaskUtil.SetStopwatchAsync(
                             nameof(CommonDataStore),
                             nameof(MoveMessageAsync) + "(IAccount account, IList<IMessage> messages, IFolder dstFolder, bool syncRemote = false, ClearUidFlag clearUidFlag = ClearUidFlag.NotClear, IFilterConditionContainer container = null)",
                             _dataStoreFactory.ResolveInstance(account)
                                     .MoveMessageAsync(
                                         account,
                                         messages,
                                         dstFolder,
                                         syncRemote,
                                         clearUidFlag,
                                         container));

            // The store's returned list is announced with NotifyMoveMessages once the move has
            // completed.
            _messagingCenter.NotifyMoveMessages(result);

            return result;
        }
        #endregion

        #region メッセージ複製系メソッド

        /// <summary>
        /// メッセージ複製
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="messages">既存メッセージ</param>
        /// <param name="dstFolder">フォルダ</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>複製したメッセージ</returns>
        public async Task<IList<IMessage>> CopyMessageAsync(
            IAccount account,
            IList<IMessage> messages,
            IFolder dstFolder,
            CancellationToken token = default(CancellationToken))
        {
            // The token is handed to the store's copy; the stopwatch label leaves it out of the
            // signature.
            var result = await TaskUtil.SetStopwatchAsync(
                             nameof(CommonDataStore),
                             nameof(CopyMessageAsync) + "(IAccount account, IList<IMessage> messages, IFolder dstFolder)",
                             _dataStoreFactory.ResolveInstance(account)
                                              .CopyMessageAsync(account, messages, dstFolder, token));
            // Copies are announced through NotifyAddMessages, not as moves or updates, using the
            // list the store returned.
            _messagingCenter.NotifyAddMessages(result);
            return result;
        }

        #endregion

        #region メッセージ絞込し系メソッド

        /// <summary>
        /// フィルタID指定メッセージ取得
        /// </summary>
        /// <param name="filterId">フィルタID</param>
        /// <param name="num">取得数</param>
        /// <param name="messageIdFilter">取得対象のメッセージID(フィルタ)</param>
        /// <param name="option">メッセージ取得オプション</param>
        /// <param name="olderTo">古い上限日付</param>
        public IObservable<IMessage> GetMessageByFilterIdRx(
            long filterId,
            int num,
            HashSet<long> messageIdFilter = null,
            IMessageLoadOption option = null,
            long olderTo = 0)
        {
            // Reads the filter's messages from the parameterless store without a stopwatch; num
            // caps the count and messageIdFilter, option and olderTo pass through.
            return _dataStoreFactory.ResolveInstance()
                                    .GetMessageByFilterIdRx(filterId, num, messageIdFilter, option, olderTo);
        }

        /// <summary>
        /// 検索メッセージ取得
        /// </summary>
        /// <param name="searchCondition">検索条件</param>
        /// <param name="num">取得数</param>
        /// <param name="messageIdFilter">取得対象のメッセージID(フィルタ)</param>
        /// <param name="option">メッセージオプション</param>
        public IObservable<IMessage> SearchMessageRx(
            ISearchCondition searchCondition,
            int num,
            HashSet<long> messageIdFilter,
            IMessageLoadOption option)
        {
            // The search condition and its options go to the parameterless store unchanged; the
            // stream is returned without timing or notification.
            return _dataStoreFactory.ResolveInstance().SearchMessageRx(searchCondition, num, messageIdFilter, option);
        }

        #endregion

        #region Uid更新処理系

        /// <summary>
        /// メッセージID、UIDの更新
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="messageIdAndUid">メッセージIDとUIDのDictionary</param> 
        /// <returns>成否</returns>
        public Task<bool> UpdateUidWithMessageId(IAccount account, Dictionary<long, long> messageIdAndUid)
        {
            // messageIdAndUid maps message IDs to UIDs; the whole dictionary goes to the account's
            // store, its boolean is passed back, and no notification follows.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateUidWithMessageId) + "(IAccount account, Dictionary<long, long> messageIdAndUid)",
                _dataStoreFactory.ResolveInstance(account).UpdateUidWithMessageId(messageIdAndUid));
        }

        #endregion

        #region 送信後処理系

        /// <summary>
        /// メッセージの送信処理系の更新
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="sentResultContainers">送信結果ハンドラ</param>
        /// <returns>更新したメッセージ</returns>
        public async Task<IList<IMessage>>
            UpdateMessagesForSentResultAsync(IAccount account, IList<ISentResultContainer> sentResultContainers)
        {
            // The account's store applies the send results and returns the messages it updated.
            var result = await TaskUtil.SetStopwatchAsync(
                             nameof(CommonDataStore),
                             nameof(UpdateMessagesForSentResultAsync) + "(IAccount account, IList<ISentResultContainer> sentResultContainers)",
                             _dataStoreFactory.ResolveInstance(account)
                                              .UpdateMessagesForSentResultAsync(sentResultContainers));
            // That returned list is announced as message updates only after the await succeeds.
            _messagingCenter.NotifyUpdateMessages(result);
            return result;
        }

        /// <summary>
        /// メッセージの削除済フラグを更新する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="msgId">メッセージID</param>
        /// <returns>成否</returns>
        public async Task<bool> UpdateMessageRemovedAsync(IAccount account, long msgId)
        {
            // Marks one message removed in the account's store and returns the store's boolean; no
            // notification is raised.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateMessageRemovedAsync) + "(IAccount account, long msgId)",
                _dataStoreFactory.ResolveInstance(account).UpdateMessageRemovedAsync(msgId));
        }

        #endregion

        #region 添付ファイル系


        /// <summary>
        /// 添付ファイル登録処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="msgId">メッセージID</param>
        /// <param name="attachments">添付ファイル情報</param>
        /// <param name="container">絞込み条件コンテナ</param>
        /// <returns>添付ファイル情報</returns>
        public async Task<IList<IAttachment>> AddAttachmentAsync(
            IAccount account,
            long msgId,
            IList<IAttachment> attachments,
            IFilterConditionContainer container = null)
        {
            // container defaults to null and goes with msgId and the attachments to the account's
            // store; no message notification follows.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(AddAttachmentAsync) + "(IAccount account, long msgId, IList<IAttachment> attachments)",
                _dataStoreFactory.ResolveInstance(account).AddAttachmentAsync(msgId, attachments, container));
        }

        /// <summary>
        /// 添付ファイル削除処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="msgId">メッセージID</param>
        /// <param name="attachments">添付ファイル情報</param>
        /// <returns>成否</returns>
        public async Task<bool> RemoveAttachmentAsync(IAccount account, long msgId, IList<IAttachment> attachments)
        {
            // The removal result is the store's boolean, passed back without any notification.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(RemoveAttachmentAsync) + "(IAccount account, long msgId, IList<IAttachment> attachments)",
                _dataStoreFactory.ResolveInstance(account).RemoveAttachmentAsync(msgId, attachments));
        }

        /// <summary>
        /// 添付ファイルの受信済フラグを更新する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="attachmentUrl">添付ファイルURL</param>
        /// <param name="size">添付ファイルサイズ</param>
        /// <returns>添付ファイル更新値</returns>
        public async Task<IAttachment> UpdateAttachmentReceivedAsync(IAccount account, string attachmentUrl, int size)
        {
            // The store is resolved once and reused for both the update and the message lookup, so
            // both calls use the same instance.
            var dataStore = _dataStoreFactory.ResolveInstance(account);
            var attachment = await dataStore.UpdateAttachmentReceivedAsync(attachmentUrl, size);

            // Only a non-null attachment leads to a message lookup; a null one is returned to the
            // caller with no notification.
            if (attachment != null)
            {
                // The owning message is found by the attachment URL so its listeners can be told
                // of the change; if no message matches, nothing is announced.
                var message = await dataStore.GetMessageByAttachmentUrl(attachmentUrl);

                if (message != null)
                {
                    _messagingCenter.NotifyUpdateMessages(new List<IMessage>() { message });
                }
            }

            return attachment;
        }

        /// <summary>
        /// 添付ファイルの種別を更新する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="attachmentUrl">添付ファイルURL</param>
        /// <param name="type">添付ファイル種別</param>
        /// <param name="container">絞込み条件コンテナ</param>
        /// <returns>添付ファイル更新値</returns>
        public async Task<IAttachment> UpdateAttachmentTypeAsync(IAccount account, string attachmentUrl, int type, IFilterConditionContainer container = null)
        {
            // Same flow as UpdateAttachmentReceivedAsync: update by URL, then notify the owning
            // message if both the attachment and the message are found; container defaults to
            // null.
            var dataStore = _dataStoreFactory.ResolveInstance(account);
            var attachment = await dataStore.UpdateAttachmentTypeAsync(attachmentUrl, type, container);

            if (attachment != null)
            {
                var message = await dataStore.GetMessageByAttachmentUrl(attachmentUrl);

                if (message != null)
                {
                    _messagingCenter.NotifyUpdateMessages(new List<IMessage>() { message });
                }
            }

            return attachment;
        }

        /// <summary>
        /// 添付ファイルのサイズオーバーを更新する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="attachmentUrl">添付ファイルURL</param>
        /// <param name="size">添付ファイルサイズ</param>
        /// <returns>添付ファイル更新値</returns>
        public async Task<IAttachment> UpdateAttachmentSizeOverAsync(IAccount account, string attachmentUrl, int size)
        {
            // Size-over updates return the store's attachment without notifying about the owning
            // message, unlike the received and type updates.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateAttachmentSizeOverAsync) + "(IAccount account, string attachmentUrl, int size)",
                _dataStoreFactory.ResolveInstance(account).UpdateAttachmentSizeOverAsync(attachmentUrl, size));
        }

        /// <summary>
        /// 指定した添付ファイルのURLに対応する添付ファイル情報の取得処理
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="attachmentUrl">添付ファイルURL</param>
        /// <returns>添付ファイル</returns>
        public async Task<IAttachment> GetAttachmentByUrlAsync(IAccount account, string attachmentUrl)
        {
            // The attachment is looked up by URL in the account's store, timed under the signature
            // label.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetAttachmentByUrlAsync) + "(IAccount account, string attachmentUrl)",
                _dataStoreFactory.ResolveInstance(account).GetAttachmentByUrlAsync(attachmentUrl));
        }
        #endregion

        #region その他系

        /// <summary>
        /// 基サーバー上の全てのメッセージ数を取得する
        /// </summary>
        /// <returns>メッセージ数</returns>
        public async Task<int> GetAllMessageCountAsync()
        {
            // The total count comes from the parameterless store with no account argument.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetAllMessageCountAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetAllMessageCountAsync());
        }
        #endregion


        #region フィルタ操作系メソッド

        /// <summary>
        /// フィルタを作成する
        /// </summary>
        /// <param name="filter">絞込みデータ</param>
        /// <returns>作成したフィルタ</returns>
        public async Task<IFilter> CreateFilterAsync(IFilter filter)
        {
            // The filter is created by the parameterless store, and the created filter it returns
            // is passed back.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(CreateFilterAsync) + "(IFilter filter)",
                _dataStoreFactory.ResolveInstance().CreateFilterAsync(filter));
        }

        /// <summary>
        /// フィルタのメールグループモードを更新する
        /// </summary>
        /// <param name="filterId">フィルタID</param>
        /// <param name="isMailGroupMode">更新値</param>
        /// <returns>更新したフィルタ</returns>
        public async Task<IFilter> UpdateIsMailGroupModeOnFilterAsync(
                long filterId,
                bool isMailGroupMode)
        {
            // The filter's mail group mode is set by ID in the parameterless store, which returns
            // the updated filter.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateIsMailGroupModeOnFilterAsync) + "(long filterId, bool isMailGroupMode)",
                _dataStoreFactory.ResolveInstance().UpdateIsMailGroupModeOnFilterAsync(filterId, isMailGroupMode));
        }

        /// <summary>
        /// フィルタ一覧を取得する
        /// </summary>
        /// <returns>フィルタ一覧</returns>
        public async Task<IList<IFilter>> GetFilterListAsync()
        {
            // Every filter is read from the parameterless store in one call.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetFilterListAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetFilterListAsync());
        }

        /// <summary>
        /// フィルターの未読件数
        /// </summary>
        /// <param name="filterIds">フィルタID</param>
        /// <returns>フィルタのメッセージ数リスト</returns>
        public async Task<IList<IFilterMessageCount>> GetFilterUnreadCountListAsync(IList<int> filterIds)
        {
            // The stopwatch label here omits the filterIds parameter, although the IDs are passed
            // to the store.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetFilterUnreadCountListAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetFilterUnreadCountListAsync(filterIds));
        }

        /// <summary>
        /// フィルタを適用する
        /// </summary>
        /// <param name="filter">絞込みデータ</param>
        /// <returns>絞込みデータ</returns>
        public async Task<IFilter> ApplyFilteringRulesAsync(IFilter filter)
        {
            // The parameterless store applies the filter's rules and returns the resulting filter.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(ApplyFilteringRulesAsync) + "(IFilter filter)",
                _dataStoreFactory.ResolveInstance().ApplyFilteringRulesAsync(filter));
        }
        
        /// <summary>
        /// フィルタから除外されているメッセージに付与対象フィルタのフィルタIDが存在しているか確認し、付与対象のものは削除する
        /// </summary>
        /// <param name="messageId">メッセージID</param>
        public async Task ResetFilteredMessageAsync(long messageId)
        {
            // Awaited for completion only; the store's task carries no value back to the caller.
            await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(ResetFilteredMessageAsync) + "(long messageId)",
                _dataStoreFactory.ResolveInstance().ResetFilteredMessageAsync(messageId));
        }

        /// <summary>
        /// フィルタを削除する
        /// </summary>
        /// <param name="filter">絞込みデータ</param>
        public async Task DeleteFilterAsync(IFilter filter)
        {
            // Deletion is awaited for completion and sends no notification.
            await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(DeleteFilterAsync) + "(IFilter filter)",
                _dataStoreFactory.ResolveInstance().DeleteFilterAsync(filter));
        }

        /// <summary>
        /// フィルタを更新する
        /// </summary>
        /// <param name="filter">絞込みデータ</param>
        /// <returns>絞込みデータ</returns>
        public async Task<IFilter> UpdateFilterAsync(IFilter filter)
        {
            // The updated filter the store returns is what the caller receives.
            return await TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateFilterAsync) + "(IFilter filter)",
                _dataStoreFactory.ResolveInstance().UpdateFilterAsync(filter));
        }

        /// <summary>
        /// 絞込み条件に一致するかを判別する
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <param name="message">メッセージ</param>
        /// <returns>一致する場合は true, そうでない場合に false</returns>
        public Task<bool> IsInSearchResultAsync(ISearchCondition condition, IMessage message)
        {
            // Returned without awaiting; the parameterless store decides whether the message
            // matches the condition.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(IsInSearchResultAsync) + "(ISearchCondition condition, IMessage message)",
                _dataStoreFactory.ResolveInstance().IsInSearchResultAsync(condition, message));
        }

        /// <summary>
        /// 絞込み条件に一致するかを判別する
        /// </summary>
        /// <param name="filter">絞込みデータ</param>
        /// <param name="message">メッセージ</param>
        /// <returns>一致する場合は true, そうでない場合に false</returns>
        public Task<bool> IsInFilterAsync(IFilter filter, IMessage message)
        {
            // As above, but the match is tested against a filter rather than a search condition.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(IsInFilterAsync) + "(IFilter filter, IMessage message)",
                _dataStoreFactory.ResolveInstance().IsInFilterAsync(filter, message));
        }

        #endregion

        #region メールグループ系

        /// <summary>
        /// 指定したアカウントのメールグループ一覧（部分取得）を取得する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderId">フォルダID</param>
        /// <param name="num">取得件数</param>
        /// <param name="olderTo">最終取得日時</param>
        /// <returns>メールグループ一覧</returns>
        public IObservable<IMailGroup> GetMailGroupInFolderRx(IAccount account, long folderId, int num, long olderTo = 0)
        {
            // The stopwatch scope closes once the observable is built, before any mail group is
            // delivered.
            using (new CustomStopwatch(nameof(CommonDataStore), nameof(GetMailGroupInFolderRx) + "(IAccount account, long folderId, int num, long olderTo = 0)"))
            {
                return _dataStoreFactory.ResolveInstance(account).GetMailGroupInFolderRx(folderId, num, olderTo)
                    .Finally(() => 
                    { 
                    });
            }
        }

        /// <summary>
        /// 指定したアカウントのメールグループのメッセージ一覧（部分取得）を取得する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderId">フォルダID</param>
        /// <param name="addressHash">メールアドレスハッシュ</param>
        /// <param name="num">取得件数</param>
        /// <param name="messageIdFilter">取得対象のメッセージID(フィルタ)</param>
        /// <param name="option">メッセージ取得オプション</param>
        /// <param name="olderTo">最終取得日時</param>
        /// <returns>メールグループに属するメッセージ一覧</returns>
        public IObservable<IMessage> GetMessageListInMailGroupRx(
            IAccount account,
            long folderId,
            string addressHash,
            int num,
            HashSet<long> messageIdFilter = null,
            IMessageLoadOption option = null,
            long olderTo = 0)
        {
            // No stopwatch; addressHash picks the mail group within folderId, and the paging
            // arguments pass through.
            return _dataStoreFactory.ResolveInstance(account)
                .GetMessageListInMailGroupRx(folderId, addressHash, num, messageIdFilter, option, olderTo);
        }

        /// <summary>
        /// 指定したアカウントのメールアドレスハッシュから該当のメールグループを取得する
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folderId">フォルダID</param>
        /// <param name="addressHash">メールアドレスハッシュ</param>
        /// <returns>該当のメールグループ</returns>
        public Task<IMailGroup> GetMailGroupInFolderWithAddressHash(
            IAccount account,
            long folderId,
            string addressHash)
        {
            // The mail group is looked up by folder and address hash in the account's store.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetMailGroupInFolderWithAddressHash) + "(IAccount account, long folderId, string addressHash)",
                _dataStoreFactory.ResolveInstance(account).GetMailGroupInFolderWithAddressHash(folderId, addressHash));
        }

        /// <summary>
        /// 指定したフィルタのメールグループ一覧（部分取得）を取得する
        /// </summary>
        /// <param name="filterId">フィルタID</param>
        /// <param name="num">取得件数</param>
        /// <param name="olderTo">最終取得日時</param>
        /// <returns>メールグループ一覧</returns>
        public IObservable<IMailGroup> GetMailGroupInFilterRx(long filterId, int num, long olderTo = 0)
        {
            // Filter-based counterpart of GetMailGroupInFolderRx, using the parameterless store;
            // timing again covers building only.
            using (new CustomStopwatch(nameof(CommonDataStore), nameof(GetMailGroupInFilterRx) + "(long filterId, int num, long olderTo = 0)"))
            {
                return _dataStoreFactory.ResolveInstance().GetMailGroupInFilterRx(filterId, num, olderTo)
                    .Finally(() =>
                    {
                    });
            }
        }

        /// <summary>
        /// 指定したフィルタのメールグループメッセージ一覧（部分取得）を取得する
        /// </summary>
        /// <param name="filterId">フィルタID</param>
        /// <param name="addressHash">メールアドレスハッシュ</param>
        /// <param name="num">取得件数</param>
        /// <param name="messageIdFilter">取得対象のメッセージID(フィルタ)</param>
        /// <param name="option">メッセージ取得オプション</param>
        /// <param name="olderTo">最終取得日時</param>
        /// <returns>メールグループに属するメッセージ一覧</returns>
        public IObservable<IMessage> GetFilterMessageListInMailGroupRx(
            long filterId,
            string addressHash,
            int num,
            HashSet<long> messageIdFilter = null,
            IMessageLoadOption option = null,
            long olderTo = 0)
        {
            // Filter-based counterpart of GetMessageListInMailGroupRx, resolved without an
            // account.
            return _dataStoreFactory.ResolveInstance()
                                    .GetFilterMessageListInMailGroupRx(
                                         filterId,
                                         addressHash,
                                         num,
                                         messageIdFilter,
                                         option,
                                         olderTo);
        }

        #endregion

        #region バックアップ系メソッド

        /// <summary>
        /// 指定したアカウントのバックアップ情報を更新する
        /// </summary>
        /// <param name="backupInfo">更新値</param>
        /// <returns>更新したバックアップ情報</returns>
        public Task<IBackupInfo> UpdateBackupInfoAsync(IBackupInfo backupInfo)
        {
            // Backup information is written through the parameterless store, and the stored record
            // is returned.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateBackupInfoAsync) + "(IBackupInfo backupInfo)",
                _dataStoreFactory.ResolveInstance().UpdateBackupInfoAsync(backupInfo));
        }

        /// <summary>
        /// バックアップ情報を取得する
        /// </summary>
        /// <returns>取得したバックアップ情報</returns>
        public virtual Task<IBackupInfo> GetBackupInfoAsync()
        {
            // This label is prefixed with the return type, unlike the others; the method is
            // virtual, as are the two after it.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                "Task<IBackupInfo> " + nameof(GetBackupInfoAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetBackupInfoAsync());
        }

        /// <summary>
        /// 指定したアカウントのバックアップのサイズを更新する
        /// </summary>
        /// <param name="backupInfo">更新値</param>
        /// <returns>更新したバックアップ情報</returns>
        public virtual Task<IBackupInfo> UpdateBackupSizeAsync(IBackupInfo backupInfo)
        {
            // Virtual, so subclasses can replace how the backup size update reaches the store.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateBackupSizeAsync) + "(IBackupInfo backupInfo)",
                _dataStoreFactory.ResolveInstance().UpdateBackupSizeAsync(backupInfo));
        }

        /// <summary>
        /// 指定したアカウントのUserDBバックアップサイズ通知済フラグを更新する
        /// </summary>
        /// <param name="backupInfo">更新値</param>
        /// <returns>更新したバックアップ情報</returns>
        public virtual Task<IBackupInfo> UpdateBackupNeedNotifyShouldReduceMailDataAsync(IBackupInfo backupInfo)
        {
            // Virtual as well; the backup info goes to the parameterless store unchanged.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateBackupNeedNotifyShouldReduceMailDataAsync) + "(IBackupInfo backupInfo)",
                _dataStoreFactory.ResolveInstance()
                                 .UpdateBackupNeedNotifyShouldReduceMailDataAsync(backupInfo));
        }

        #endregion

        #region お知らせアドレス系
        
        /// <summary>
        /// IInformationを作る
        /// </summary>
        /// <param name="information">作成する情報</param>
        /// <returns>成否</returns>
        public Task<bool> CreateInfoAddressListAsync(IList<string> information)
        {
            // The strings are written by the parameterless store, and its boolean result is
            // returned.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(CreateInfoAddressListAsync) + "(IList<string> information)",
                _dataStoreFactory.ResolveInstance().CreateInfoAddressListAsync(information));
        }

        /// <summary>
        /// IInformationを取得する
        /// </summary>
        /// <returns>取得データ</returns>
        public Task<IList<string>> GetInformationAsync()
        {
            // This method forwards to the store's GetInfoAddressListAsync, while the label uses
            // this method's own name.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetInformationAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetInfoAddressListAsync());
        }

        #endregion

        #region 定型プロフィール系メソッド

        /// <summary>
        /// 定型プロフィール画像を保存する
        /// </summary>
        /// <param name="definedProfileIcons">保存する画像情報</param>
        /// <returns>成否</returns>
        public Task<bool> CreateDefinedProfileIconListAsync(IEnumerable<IDefinedProfileIcon> definedProfileIcons)
        {
            // The icons are saved through the parameterless store, which reports success as a
            // boolean.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(CreateDefinedProfileIconListAsync) + "(IEnumerable<IDefinedProfileIcon> definedProfileIcons)",
                _dataStoreFactory.ResolveInstance().CreateDefinedProfileIconListAsync(definedProfileIcons));
        }

        /// <summary>
        /// 定型プロフィール画像リストを取得する
        /// </summary>
        /// <returns>リスト</returns>
        public Task<IList<IDefinedProfileIcon>> GetDefinedProfileIconListAsync()
        {
            // The icon list is read from the parameterless store in one call.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetDefinedProfileIconListAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetDefinedProfileIconListAsync());
        }

        /// <summary>
        /// 定型プロフィール画像ファイルを登録する
        /// </summary>
        /// <param name="address">アドレス</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns>登録した画像情報</returns>
        public Task<IDefinedProfileIcon> RegisterDefinedProfileIconFileAsync(string address, string fileName)
        {
            // The address and file name go to the store, which returns the registered icon.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(RegisterDefinedProfileIconFileAsync) + "(string address, string fileName)",
                _dataStoreFactory.ResolveInstance().RegisterDefinedProfileIconFileAsync(address, fileName));
        }

        #endregion

        #region 更新通知

        /// <summary>
        /// アプリ更新情報の作成処理
        /// </summary>
        /// <param name="updateInformation">アプリ更新情報</param>
        /// <returns>更新情報</returns>
        public Task<IUpdateInformation> CreateUpdateInformationAsync(IUpdateInformation updateInformation)
        {
            // The update information is created by the parameterless store and the created record
            // returned.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(CreateUpdateInformationAsync) + "(IUpdateInformation updateInformation)",
                _dataStoreFactory.ResolveInstance().CreateUpdateInformationAsync(updateInformation));
        }

        /// <summary>
        /// 指定したアカウントのアプリ更新情報を取得する
        /// </summary>
        public Task<IUpdateInformation> GetUpdateInformationAsync()
        {
            // Read through the parameterless store, with no account argument despite the summary.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetUpdateInformationAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetUpdateInformationAsync());
        }

        /// <summary>
        /// 通知設定登録処理
        /// </summary>
        /// <param name="container">通知設定値</param>
        /// <returns>通知設定</returns>
        public Task<INotifyUpdateSetting> CreateNotifyUpdateSettingAsync(IUpdateNotificationSettingsContainer container)
        {
            // The settings container goes to the parameterless store, which returns the resulting
            // setting.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(CreateNotifyUpdateSettingAsync) + "(IUpdateNotificationSettingsContainer container)",
                _dataStoreFactory.ResolveInstance().CreateNotifyUpdateSettingAsync(container));
        }

        /// <summary>
        /// 通知設定取得処理
        /// </summary>
        public Task<INotifyUpdateSetting> GetNotifyUpdateSettingAsync()
        {
            // The notify setting is read from the parameterless store.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetNotifyUpdateSettingAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetNotifyUpdateSettingAsync());
        }
        #endregion

        #region 設定ユーザーデータ

        /// <summary>
        /// 指定したアカウントの設定ユーザーデータを更新する
        /// </summary>
        /// <param name="settingsContainer">更新値</param>
        /// <returns>更新した設定ユーザーデータ</returns>
        public Task<ISettings> UpdateSettingsDataAsync(ISettingsContainer settingsContainer)
        {
            // Settings are written through the parameterless store, which returns the updated
            // settings.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateSettingsDataAsync) + "(ISettingsContainer settingsContainer)",
                _dataStoreFactory.ResolveInstance().UpdateSettingsDataAsync(settingsContainer));
        }

        /// <summary>
        /// 指定したアカウントの設定ユーザーデータを取得する
        /// </summary>
        /// <returns>取得した設定ユーザーデータ</returns>
        public Task<ISettings> GetSettingsDataAsync()
        {
            // Settings are read from the parameterless store in one call.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetSettingsDataAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetSettingsDataAsync());
        }

        /// <summary>
        /// 設定ユーザーデータビルダー取得処理
        /// </summary>
        /// <returns>設定ユーザデータビルダー</returns>
        public ISettingsContainerBuilder GetSettingContainerBuilder()
        {
            // A new SettingsContainerBuilder is made on each call without consulting the factory.
            return new SettingsContainerBuilder();
        }
        #endregion

        #region システム情報系

        /// <summary>
        /// システム情報データを更新する
        /// </summary>
        /// <returns>ISystemInfo</returns>
        public Task<ISystemInfo> UpdateSystemInfoDataAsync(ISystemInfoContainer systemInfoContainer)
        {
            // System information is written through the parameterless store and returned as it now
            // stands.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateSystemInfoDataAsync) + "(ISystemInfoContainer systemInfoContainer)",
                _dataStoreFactory.ResolveInstance().UpdateSystemInfoDataAsync(systemInfoContainer));
        }

        /// <summary>
        /// システム情報データを取得する
        /// </summary>
        public Task<ISystemInfo> GetSystemInfoDataAsync()
        {
            // System information is read from the parameterless store.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetSystemInfoDataAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetSystemInfoDataAsync());
        }

        /// <summary>
        /// 端末情報データを更新する
        /// </summary>
        /// <param name="deviceInformationContainer">端末情報更新値</param>
        /// <returns>端末情報</returns>
        public Task<IDeviceInformation> UpdateDeviceInformationAsync(IDeviceInformationContainer deviceInformationContainer)
        {
            // Device information is written through the parameterless store and the result
            // returned.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateDeviceInformationAsync) + "(IDeviceInformationContainer deviceInformationContainer)",
                _dataStoreFactory.ResolveInstance().UpdateDeviceInformationAsync(deviceInformationContainer));
        }

        /// <summary>
        /// 端末情報データを取得する
        /// </summary>
        public Task<IDeviceInformation> GetDeviceInformationAsync()
        {
            // Device information is read from the parameterless store.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetDeviceInformationAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetDeviceInformationAsync());
        }

        /// <summary>
        /// データベース情報を取得する
        /// </summary>
        public Task<IDatabaseInformation> GetDatabaseInformationAsync()
        {
            // The label here is the bare method name.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetDatabaseInformationAsync),
                _dataStoreFactory.ResolveInstance().GetDatabaseInformationAsync());
        }

        /// <summary>
        /// データベースのコンパクション
        /// </summary>
        public Task<bool> DatabaseCompactionAsync()
        {
            // Compaction runs in the parameterless store, which reports success as a boolean; the
            // label is again the bare name.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(DatabaseCompactionAsync),
                _dataStoreFactory.ResolveInstance().DatabaseCompactionAsync());
        }

        #endregion
        #region メッセージキャッシュ系

        /// <summary>
        /// Body取得のキャッシュクリア処理
        /// </summary>
        public Task PutOutBodyDataAsync(long timeount)
        {
            // timeount goes to the store unchanged; the label spells the parameter as timeout.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(PutOutBodyDataAsync) + "(long timeout)",
                _dataStoreFactory.ResolveInstance().PutOutBodyDataAsync(timeount));
        }

        #endregion

        #region 自動再送信関連

        /// <summary>
        /// 指定したメッセージIDの自動再送信情報を更新する
        /// </summary>
        /// <param name="autoReSendInfoData">更新値</param>
        /// <returns>更新した自動再送信情報</returns>
        public Task<IAutoReSendInfo> UpdateAutoReSendInfoAsync(IAutoReSendInfo autoReSendInfoData)
        {
            // The resend info is written through the parameterless store, which returns the
            // updated record.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(UpdateAutoReSendInfoAsync) + "(IAutoReSendInfo autoReSendInfoData)",
                _dataStoreFactory.ResolveInstance().UpdateAutoReSendInfoAsync(autoReSendInfoData));
        }

        /// <summary>
        /// 指定したメッセージIDの自動再送信情報を取得する
        /// </summary>
        /// <param name="messageId">メッセージID</param>
        /// <returns>取得した自動再送信情報</returns>
        public Task<IAutoReSendInfo> GetAutoReSendInfoAsync(long messageId)
        {
            // Resend info for one message ID is read from the parameterless store.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetAutoReSendInfoAsync) + "(long messageId)",
                _dataStoreFactory.ResolveInstance().GetAutoReSendInfoAsync(messageId));
        }

        /// <summary>
        /// 全ての再送信間情報を取得する
        /// </summary>
        /// <returns>取得した全ての自動再送信情報</returns>
        public Task<IList<IAutoReSendInfo>> GetAllAutoReSendInfoAsync()
        {
            // All resend entries are read in one call through the parameterless store.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(GetAllAutoReSendInfoAsync) + "()",
                _dataStoreFactory.ResolveInstance().GetAllAutoReSendInfoAsync());
        }

        /// <summary>
        /// 全ての再送信間情報を取得する
        /// </summary>
        /// <returns>取得した全ての自動再送信情報</returns>
        public IList<IAutoReSendInfo> GetAllAutoReSendInfo()
        {
            // Synchronous counterpart of GetAllAutoReSendInfoAsync: no task and no stopwatch are
            // involved.
            return _dataStoreFactory.ResolveInstance().GetAllAutoReSendInfo();
        }

        /// <summary>
        /// 指定したメッセージIDの自動再送信情報を削除する
        /// </summary>
        /// <param name="messageId">メッセージID</param>
        /// <returns>成否</returns>
        public Task<bool> DeleteAutoReSendInfoAsync(long messageId)
        {
            // The resend info for the message ID is deleted and the store's boolean returned.
            return TaskUtil.SetStopwatchAsync(
                nameof(CommonDataStore),
                nameof(DeleteAutoReSendInfoAsync) + "(long messageId)",
                _dataStoreFactory.ResolveInstance().DeleteAutoReSendInfoAsync(messageId));
        }

        #endregion
    }
}
