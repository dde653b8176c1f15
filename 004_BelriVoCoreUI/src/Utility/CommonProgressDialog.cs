/*
 * Drives a progress dialog indirectly by publishing ProgressDialogMessage objects through
 * Xamarin.Forms MessagingCenter under one fixed key, with this instance as sender. A subscriber
 * registered for that key and sender type does the actual showing, hiding and updating. Show sends
 * a full property set, Update only message and progress, and Hide sends null. Dispose hides the
 * dialog, so a using block hides it on exit even when an exception leaves the block.
 */
using System;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Utility
{
    public class CommonProgressDialog : IDisposable
    {

        public enum Operation
        {
            Show,
            Hide,
            Update,
        }


        /// <summary>
        /// Subscribers must register with this key and CommonProgressDialog as the sender type to
        /// receive these messages.
        /// </summary>
        public const string ProgressDialogMessageKey = "ProgressDialogMessageKey";

        public void ShowDialog(ProgressDialogProperty property)
        {
            MessagingCenter.Send(this, ProgressDialogMessageKey, new ProgressDialogMessage(Operation.Show, property));
        }

        /// <summary>
        /// ProgressDialogを表示します
        /// </summary>
        public void ShowDialog(
            string text, string message,
            bool allowCancel,
            bool allowCancelOnTouchOutside,
            Action onCanceled)
        {
            var property = new ProgressDialogProperty()
            {
                Title = text,
                Message = message,
                AllowCancel = allowCancel,
                AllowCancelOnTouchOutside = allowCancelOnTouchOutside,
                OnCanceled = onCanceled,
            };

            MessagingCenter.Send(this, ProgressDialogMessageKey, new ProgressDialogMessage(Operation.Show, property));
        }

        /// <summary>
        /// ProgressDialogを非表示にします
        /// </summary>
        public void HideDialog()
        {
            // Hide carries a null property; only the operation tells the receiver what to do.
            MessagingCenter.Send(this, ProgressDialogMessageKey, new ProgressDialogMessage(Operation.Hide, null));
        }

        /// <summary>
        /// ProgressDialogの表示を更新します
        /// </summary>
        public void UpdateProgress(int progress, string message)
        {
            // Title, the cancel flags and OnCanceled are left unset in this update property.
            var property = new ProgressDialogProperty()
            {
                Message = message,
                Progress = progress,
            };

            MessagingCenter.Send(this, ProgressDialogMessageKey, new ProgressDialogMessage(Operation.Update, property));
        }

        public void Dispose()
        {
            // Sends a hide message on every call, even if no dialog was shown or it was already
            // hidden.
            HideDialog();
        }
    }
}
