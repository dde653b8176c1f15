/*
 * Responds to full storage in a fixed order. It first posts a high-priority notification that is
 * not tied to any account, then shuts the app down through ApplicationCloser_Android with
 * closeMainWindow set to true.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core.Notification;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.Droid.Utility
{
    public class FullStorageHandler
    {
        private const string LogTag = nameof(FullStorageHandler);
        private readonly Context _context;

        public FullStorageHandler(Context context)
        {
            _context = context;
        }

        public void HandleFullStorage()
        {
            ShowNotification();
            CloseApp();
        }

        private void ShowNotification()
        {
            var builder = new NotificationContainerBuilder(NotificationType.FullStorage)
                .Account((IAccount)null)
                .Priority(NotificationPriority.High)
                .Content(AppResources.FullStorageNotificationMessage);
            var service = new Notification.NotificationService(_context);
            service.Show(builder.Build());
        }

        private void CloseApp()
        {
            var closer = new ApplicationCloser_Android(_context);
            closer.CloseApplication(true);
        }
    }
}
