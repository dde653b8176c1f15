/*
 * Shows a native alert about notification permission that cannot be cancelled. Either button then
 * continues to the next page through the navigation handler with a normal launch action.
 */
using Android.App;
using Android.Content;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.UI;
using DRARINIX.Utility;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;
using AlertDialog = Android.App.AlertDialog;

namespace DRARINIX.Common.Droid.Utility
{
    public class NotificationPermissionAlertDialog : INotificationPermissionAlertDialog
    {
        public void ShowAlertDialog(INavigationService navigationService, INavigationHandler navigationHandler, 
            string title, string message, string positiveButton, string negativeButton)
        { 
            var builder = new AlertDialog.Builder(Forms.Context);

            // Android ではダイアログ表示時にキー操作不可
            builder.SetTitle(title);
            builder.SetMessage(message);
            // Back presses and outside taps cannot dismiss it, so one of the two buttons must be
            // chosen.
            builder.SetCancelable(false);
            // The button set as positive shows the negativeButton text and only continues
            // navigation.
            builder.SetPositiveButton(negativeButton, delegate {
                navigationHandler.GotoNextPageAsync(LaunchAction.Normal, navigationService);
            });
            // The button set as negative shows the positiveButton text and opens the platform
            // notification settings before continuing.
            builder.SetNegativeButton(positiveButton, delegate {
                var notificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                notificationService.OpenSettings();
                navigationHandler.GotoNextPageAsync(LaunchAction.Normal, navigationService);
            });
            builder.Show();
        }
    }
}
