/*
 * Declares the folder settings rows: Name, Notification and Distribution.
 */
namespace BelriVo.Core.UI.ViewModels
{
    public enum FolderSettingsItemType
    {
        Name,
        Notification,
        Distribution
    }
}
