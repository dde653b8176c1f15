/*
 * Sums up a mail group as its latest message plus an unread flag.
 */
namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールグループ
    /// </summary>
    public interface IMailGroup
    {
        IMessage LatestMessage { get; }

        bool HasUnreadMessage { get; }
    }
}
