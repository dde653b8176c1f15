namespace BelriVo.Core.Common.Notification
{
    /// <summary>
    /// Pushes the unread count to the platform. Returns false on failure, and callers may need to
    /// retry.
    /// </summary>
    public interface IPlatformUnreadSender
    {
        /// <summary>
        /// Broadcast to update unread count.
        /// </summary>
        /// <returns>true if succeeded.</returns>
        /// <param name="unreadCount">Unread count.</param>
        bool SendUnreadMessageCountBroadcast(int unreadCount);
    }
}
