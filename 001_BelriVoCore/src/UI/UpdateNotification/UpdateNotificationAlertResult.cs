namespace BelriVo.Core.UI.UpdateNotification
{
    /// <summary>
    /// Result of DisplayAlert
    /// </summary>
    public class UpdateNotificationAlertResult
    {
        /// <summary>
        /// Close reason of UpdateNotificationAlert
        /// </summary>
        public UpdateNotificationAlertCloseReason CloseReason { get; }
        /// <summary>
        /// Flag of "Don't show this dialog anymore"
        /// </summary>
        public bool DoNotDisplayDialogFromNextTime { get; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="closeReason">Close reason of UpdateNotificationAlert</param>
        /// <param name="doNotDisplayDialogFromNextTimeMessage">Flag of "Don't show this dialog anymore"</param>
        public UpdateNotificationAlertResult(UpdateNotificationAlertCloseReason closeReason, bool doNotDisplayDialogFromNextTimeMessage)
        {
            CloseReason = closeReason;
            DoNotDisplayDialogFromNextTime = doNotDisplayDialogFromNextTimeMessage;
        }
    }
}
