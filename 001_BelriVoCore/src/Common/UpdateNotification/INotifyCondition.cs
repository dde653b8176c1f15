namespace BelriVo.Core.Common.UpdateNotification
{
    /// <summary>
    /// Decides whether to show the update notice as a dialog, as a notification, or both, based on
    /// the stored settings.
    /// </summary>
    public interface INotifyCondition
    {
        /// <summary>
        /// Validate if should show update information dialog
        /// </summary>
        /// <returns>true if should show update information dialog</returns>
        bool ShouldShowUpdateInformationDialog();

        /// <summary>
        /// Validate if should show update information notification
        /// </summary>
        /// <returns>true if should show update information notification</returns>
        bool ShouldShowUpdateInformationNotification();
    }
}
