/*
 * Declares what a mail list page model needs from a message source: display strings, sync-state
 * and reload events, and sync period values. It also provides calls that receive new or old mail,
 * stream stored messages, test whether a message belongs, report added, updated, deleted or moved
 * messages, and clear its cache. Through IDisposable it declares resources for the owner to
 * release.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BelriVo.Core.DataStore;
using Prism.Navigation;

namespace BelriVo.Core.UI.Models.MailList
{
    public interface IMailListPageModelAccessor : IDisposable
    {
        string Tag { get; }

        string Title { get; }

        string AnalyticsScreenName { get; }

        string FilterName { get; }

        string SearchConditionText { get; }

        /// <summary>
        /// The four sync events use the same delegate types as those in
        /// IMailGroupPageModelAccessor.
        /// </summary>
        event Action<int> ReceiveNewMessageSyncStateAction;

        event Action<int> ReceiveOldMessageSyncStateAction;

        event Action<bool> ReceiveOldMessageResultStatusAction;

        event Action<DateTime> DetermineOldMessageSyncPeriodAction;

        /// <summary>
        /// ReloadModelAction carries no arguments, unlike the other events, so listeners learn only
        /// that a reload is requested.
        /// </summary>
        event Action ReloadModelAction;

        int SyncPeriod { get; }

        int FetchMessagesPeriodDays { get; }

        DateTime FetchOldMessagesThresholdDate { get; }

        // 最新メール受信
        void ReceiveNewMessage(CommonDataStore dataStore);

        // 過去メール受信
        void ReceiveOldMessage(CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest);

        // メールリストモードかどうかでリロードするかどうか判定する
        void ReloadMailListOnPageChanged(bool isMailListMode);

        /// <summary>
        /// OnSubscribe has no unsubscribe partner here. In GetMessagesRx below, an omitted olderTo
        /// is DateTime.MinValue, loadMinimum is false, and the token is CancellationToken.None,
        /// which never cancels.
        /// </summary>
        void OnSubscribe();

        // ストアからメールを取り出す
        IObservable<IMessage> GetMessagesRx(
            CommonDataStore dataStore,
            int num,
            HashSet<long> messageIdFilter,
            DateTime olderTo = default,
            bool loadMinimum = false,
            System.Threading.CancellationToken token = default);

        // このモデルが持っている対象メールかどうか
        bool HasMessage(CommonDataStore dataStore, IMessage message);

        // その他の設定
        NavigationParameters SetComposerParameter(NavigationParameters parameter);

        // リフレッシュ可能かどうか
        bool IsRefreshEnabled { get; }

        // 送信中のメールを含むかどうか
        bool IsSendingMessage(IEnumerable<long> messageIds);

        // 他のフォルダに移動できるかどうか
        bool CanMoveToOtherFolder { get; }

        // 移動先のフォルダを取得する
        Task<IList<Tuple<string, IFolder>>> GetMovableFoldersAsync();

        /// <summary>
        /// NotifyDeleteMessages takes only ids and no CommonDataStore, unlike the other three
        /// Notify methods.
        /// </summary>
        void ClearCache();

        // メール追加
        void NotifyAddMessages(CommonDataStore dataStore, IList<IMessage> messages);

        // メール更新
        void NotifyUpdateMessages(CommonDataStore dataStore, IList<IMessage> messages);

        // メール削除
        void NotifyDeleteMessages(IList<long> messageIds);

        // メール移動
        void NotifyMoveMessages(CommonDataStore dataStore, IList<IMessage> messages);
    }
}
