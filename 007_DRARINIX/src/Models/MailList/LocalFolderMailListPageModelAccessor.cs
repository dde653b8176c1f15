/*
 * Lists the messages saved in each account's local folder as one merged list. DoGetMessagesRx
 * hands off to GetMessageAllLocalboxRx, which blocks on GetLocalFolderIds and then asks the data
 * store for messages in all of those folder IDs in a single query. The folder IDs, and the
 * per-account accessors that HasMessage consults, are each built on first use and then kept, so a
 * later change to an account's folders is not seen by the same instance. Refreshing, receiving,
 * send-state checks and moving to other folders are switched off or do nothing.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Utility;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DRARINIX.Models.MailList
{
    /// <summary>
    /// <see cref="IMailListPageModelAccessor"/>の実装(保存フォルダ)
    /// </summary>
    public class LocalFolderMailListPageModelAccessor : AbstractMailListPageModelAccessor
    {
        /// <summary>
        /// Accounts whose local folders are searched. It is internal so the mail-group subclass can
        /// walk the accounts itself.
        /// </summary>
        internal IList<IAccount> _accountList;

        /// <summary>
        /// One FolderMailListPageModelAccessor for each account that has a local folder. It stays
        /// null until HasMessage is first called.
        /// </summary>
        private IList<IMailListPageModelAccessor> _accsessors;

        public override string Title => AppResources.FolderNameLocalBox;

        public override bool IsRefreshEnabled => false;

        public override string AnalyticsScreenName => "保存_新着順に見る";

        // メールデータハンディングキー
        public override string Tag { get; } = "FolderMailListPageModelAccessor";

        /// <summary>
        /// フォルダ種別のディスプレイ名リゾルバ
        /// </summary>
        public IFolderDisplayResolver FolderDisplayResolver { get; }

        /// <summary>
        /// Null until GetLocalFolderIds first runs. After that it holds at most one folder ID per
        /// account, and it can be empty.
        /// </summary>
        private HashSet<long> _localFolderIds;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="folderDisplayResolver"></param>
        public LocalFolderMailListPageModelAccessor(IFolderDisplayResolver folderDisplayResolver, IList<IAccount> accountList)
        {
            this.FolderDisplayResolver = folderDisplayResolver;
            this._accountList = accountList;
        }

        /// <summary>
        /// メール一覧を取得する
        /// </summary>
        /// <param name="dataStore"></param>
        /// <param name="num">対象とする個数</param>
        /// <param name="olderTo">対象開始日時</param>
        /// <param name="loadMinimum">DBのデータのみ読み込み</param>
        /// <param name="token">キャンセルトークン</param>
        /// <returns>処理結果</returns>
        public override IObservable<IMessage> DoGetMessagesRx(CommonDataStore dataStore, int num, HashSet<long> messageIdFilter, DateTime olderTo = default(DateTime), bool loadMinimum = false, CancellationToken token = default(CancellationToken))
        {
            return this.GetMessageAllLocalboxRx(dataStore, num, messageIdFilter, olderTo, loadMinimum);
        }

        /// <summary>
        /// Virtual so that a subclass can replace the single multi-folder query with its own
        /// per-account filtering.
        /// </summary>
        protected internal virtual IObservable<IMessage> GetMessageAllLocalboxRx(CommonDataStore dataStore, int num, HashSet<long> messageIdFilter, DateTime olderTo = default(DateTime), bool loadMinimum = false)
        {
            // Blocks the calling thread until the IDs are ready. Only the first call reads folder
            // lists from the store.
            var folderIds = TaskUtil.GetResult(() => this.GetLocalFolderIds(dataStore));

            var option = new MessageLoadOptionBuilder()
                .MinimumLoad(loadMinimum)
                .Build();

            // The store takes olderTo as Unix time in milliseconds.
            var time = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo);
            return dataStore.GetMessagesRxFolderIds(folderIds, num, messageIdFilter, option, time);
        }

        /// <summary>
        /// 保存フォルダのIDを取得する
        /// </summary>
        /// <param name="dataStore">データストア</param>
        protected internal async Task<HashSet<long>> GetLocalFolderIds(CommonDataStore dataStore)
        {
            // The cache is keyed on null, not on emptiness. If no account has a local folder, the
            // empty set is kept and the folder lists are not read again.
            if(this._localFolderIds == null)
            {
                this._localFolderIds = new HashSet<long>();
                foreach (var account in this._accountList)
                {
                    // Only the first folder of type Local in each account counts, and accounts
                    // without one add nothing.
                    IFolder folder = (await dataStore.GetFolderListAsync(account)).FirstOrDefault(a => a.FolderType == FolderType.Local);
                    if (folder != null)
                    {
                        this._localFolderIds.Add(folder.FolderId);
                    }
                }
            }
            
            return this._localFolderIds;
        }

        /// <summary>
        /// Reads every account's folder list again on each call. HasMessage is the caller that
        /// keeps the result.
        /// </summary>
        protected async Task<IList<IMailListPageModelAccessor>> GetLocalFolderAccessors(CommonDataStore dataStore)
        {
            var accessorList = new List<IMailListPageModelAccessor>();

            foreach (var account in this._accountList)
            {
                IFolder folder = (await dataStore.GetFolderListAsync(account)).FirstOrDefault(a => a.FolderType == FolderType.Local);
                if (folder != null)
                {
                    // Each accessor answers HasMessage for its own account's local folder only.
                    accessorList.Add(new FolderMailListPageModelAccessor(account, folder, this.FolderDisplayResolver));
                }
            }

            return accessorList;
        }

        /// <summary>
        /// 新着受信メッセージ取得
        /// </summary>
        /// <param name="dataStore">データストア</param>
        public override void ReceiveNewMessage(CommonDataStore dataStore)
        {
        }

        /// <summary>
        /// 過去受信メッセージ取得
        /// </summary>
        /// <param name="dataStore">データストア</param>
        /// <param name="periodStartRequest">取得する開始日時</param>
        /// <param name="periodEndRequest">取得する終了日時</param>
        public override void ReceiveOldMessage(CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest)
        {
        }

        /// <summary>
        /// メール一覧にメールが存在するかを判定する。
        /// </summary>
        /// <param name="dataStore">データストア</param>
        /// <param name="message">メールデータ</param>
        /// <returns>true(存在する)/false(存在しない)</returns>
        public override bool HasMessage(CommonDataStore dataStore, IMessage message)
        {
            if(this._accsessors == null)
            {
                // Built once on first use and blocks until every account's folder list has been
                // read.
                this._accsessors = TaskUtil.GetResult(() => this.GetLocalFolderAccessors(dataStore));
            }

            // For example, with two accounts it is true if either local-folder accessor claims the
            // message. It is false when no account has a local folder.
            return this._accsessors.Any(arg => arg.HasMessage(dataStore, message));
        }

        public override NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            // Passed back unchanged, so composing from this list adds no parameters.
            return parameter;
        }

        public override bool IsSendingMessage(IEnumerable<long> messageIds)
        {
            // Always false, so no message in this list is treated as being sent.
            return false;
        }

        public override bool CanMoveToOtherFolder => false;
    }
}
