using Xamarin.Forms;

namespace BelriVo.Core.UI.UpdateNotification
{
    /// <summary>
    /// Shows the alert by messaging rather than directly, so the platform page subscribed to the
    /// signal name must display it and call SetResult.
    /// </summary>
    public static class UpdateNotificationAlert
    {
        public const string UpdateNotificationAlertSignalName = "BelriVo.Core.UI.UpdateNotificationAlertSignalName";


        /// <summary>
        /// UpdateNotificationAlert extension
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="message">Message</param>
        /// <param name="doNotDisplayDialogFromNextTimeMessage">Descriptive text of "Don't show this dialog anymore"</param>
        /// <param name="accept">Descriptive text of accept operation</param>
        /// <param name="cancel">Descriptive text of cancel operation</param>
        /// <returns>A Task containing user's action resault</returns>
        public static System.Threading.Tasks.Task<UpdateNotificationAlertResult> DisplayAlert(this Page sender, string message, string doNotDisplayDialogFromNextTimeMessage, string accept, string cancel)
        {
            var args = new UpdateNotificationAlertArguments(message, doNotDisplayDialogFromNextTimeMessage, accept, cancel);
            // If nothing is subscribed to this signal, the returned task never completes.
            MessagingCenter.Send(sender, UpdateNotificationAlertSignalName, args);
            return args.Result.Task;
        }
    }
}
