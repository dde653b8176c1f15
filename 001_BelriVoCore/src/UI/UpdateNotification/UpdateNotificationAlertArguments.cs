/*
 * Carries the alert texts from DisplayAlert to whoever handles the messaging signal. It also holds
 * a TaskCompletionSource through which that handler reports the user's choice back to the waiting
 * caller.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.UI.UpdateNotification
{
    public class UpdateNotificationAlertArguments
    {
        public string Message { get; private set; }

        public string DoNotDisplayDialogFromNextTimeMessage { get; private set; }

        public string Accept { get; private set; }

        public string Cancel { get; private set; }

        public TaskCompletionSource<UpdateNotificationAlertResult> Result { get; } = new TaskCompletionSource<UpdateNotificationAlertResult>();

        public UpdateNotificationAlertArguments(string message, string doNotDisplayDialogFromNextTimeMessage, string accept, string cancel)
        {
            Message = message;
            DoNotDisplayDialogFromNextTimeMessage = doNotDisplayDialogFromNextTimeMessage;
            Accept = accept;
            Cancel = cancel;
        }

        /// <summary>
        /// Uses TrySetResult, so only the first result counts and later calls are ignored without
        /// throwing.
        /// </summary>
        public void SetResult(UpdateNotificationAlertResult result)
        {
            Result.TrySetResult(result);
        }
    }
}
