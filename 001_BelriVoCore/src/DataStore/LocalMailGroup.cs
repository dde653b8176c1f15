/*
 * Represents a mail group by its latest message and whether it holds any unread mail, built either
 * from a group record or from a message record plus an unread flag; both values are fixed at
 * construction.
 */
using Datastore = BelriVo.Core.DataStore;
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールグループだよ。
    /// </summary>
    public class LocalMailGroup : IMailGroup
    {
        /// <summary>
        /// 先頭メッセージ。
        /// </summary>
        public IMessage LatestMessage { get; }

        /// <summary>
        /// 未読を含んでいるかどうかだよ。
        /// </summary>
        public bool HasUnreadMessage { get; }

        /// <summary>
        /// コンストラクタだよ。
        /// </summary>
        public LocalMailGroup(Data.MailGroupData thread)
        {
            // The latest message goes through LocalMessage's public constructor, which creates its
            // own data service for body reads.
            LatestMessage = new LocalMessage(thread.LatestMessage);
            HasUnreadMessage = thread.HasUnreadMessage;
        }

        /// <summary>
        /// コンストラクタだよ。
        /// </summary>
        public LocalMailGroup(Data.MessageData latest, bool hasUnreadMessage)
        {
            // Gives the same result as the group-record constructor for callers that hold only the
            // latest message and the unread flag.
            LatestMessage = new LocalMessage(latest);
            HasUnreadMessage = hasUnreadMessage;
        }
    }
}
