/*
 * Exposes a notification setting's string Id and Category, both read-only.
 */
namespace BelriVo.Core.Notification
{
    public interface IDefaultNotificationSetting
    {
        string Id { get; }
        string Category { get; }
    }
}
