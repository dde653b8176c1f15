/*
 * Declares what a mail group page needs from its source: a title, an analytics screen name, sync
 * period values and events reporting new and old message sync. It also provides calls that
 * receive, stream, convert, delete, restore, move and mark mail groups. GetMailGroupRx streams
 * IMailGroup values as an IObservable, and FromMailGroup turns one into a MailGroupItemModel with
 * the help of an IProfileIconProvider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models.MailComposer;
using BelriVo.Core.UI.ProfileIcon;
using Prism.Navigation;

namespace BelriVo.Core.UI.Models.MailGroup
{
    public interface IMailGroupPageModelAccessor
    {
        string Title { get; }

        string AnalyticsScreenName { get; }

        /// <summary>
        /// These are C# events, so a handler added after an event is raised misses it; subscribers
        /// attach before triggering a receive to see its int sync states, bool result and DateTime
        /// period.
        /// </summary>
        event Action<int> ReceiveNewMessageSyncStateAction;

        event Action<int> ReceiveOldMessageSyncStateAction;

        event Action<bool> ReceiveOldMessageResultStatusAction;

        event Action<DateTime> DetermineOldMessageSyncPeriodAction;

        /// <summary>
        /// FetchMessagesPeriodDays and SyncPeriod are ints and FetchOldMessagesThresholdDate is a
        /// DateTime; none of them can be set through this interface.
        /// </summary>
        int FetchMessagesPeriodDays { get; }

        int SyncPeriod { get; }

        DateTime FetchOldMessagesThresholdDate { get; }

        // 最新メール受信
        void ReceiveNewMessage();

        // 過去メール受信
        void ReceiveOldMessage(CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest);

        MailGroupItemModel FromMailGroup(IMailGroup mailGroup, IProfileIconProvider provider);

        // 削除する
        void DeleteItems(IList<MailGroupItemModel> items);

        // 削除を解除する
        void RestoreFromTrashItems(IList<MailGroupItemModel> items);

        // 移動する
        void MoveItems(IList<MailGroupItemModel> items, IFolder dstFolder);

        // 既読にする
        Task MarkAsRead(IList<MailGroupItemModel> items);

        // 未読にする
        Task MarkAsUnread(IList<MailGroupItemModel> items);

        /// <summary>
        /// When olderTo is omitted it is default(DateTime), which is DateTime.MinValue.
        /// </summary>
        IObservable<IMailGroup> GetMailGroupRx(int request, CommonDataStore datastore, DateTime olderTo = default(DateTime));

        NavigationParameters GetNavigationParameter(MailGroupItemModel item);

        NavigationParameters SetComposerParameter(NavigationParameters parameter);

        // メールグループ表示指定
        Task UpdateIsMailGroupModeAsync(bool isMailGroupMode);

        // メールグループ表示かどうか
        bool IsMailGroupMode { get; }

        // リフレッシュ可能かどうか
        bool IsRefreshEnabled { get; }

        // 送信中のメールを含むかどうか
        Task<bool> IncludesSendingMessageAsync(MailGroupItemModel item);

        // 他のフォルダに移動できるかどうか
        bool CanMoveToOtherFolder { get; }

        // 移動先のフォルダを取得する
        Task<IList<Tuple<string, IFolder>>> GetMovableFoldersAsync();

        // メールの再読み込みが必要かどうか
        bool NeedReloadMailGroup(IList<IMessage> messages);

        // メール一覧に影響があるメッセージのみ取り出す
        IList<IMessage> GetMessagesToMailGroup(IList<MailGroupItemModel> items);
    }
}
