/*
 * Shuts the app down by finishing each of its tasks and removing it from the recents list. When
 * asked, it then also tells the current process to close its main window.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.Content;
using BelriVo.Core.UI.Utility;

namespace BelriVo.Core.Droid.Utility
{
    public class ApplicationCloser_Android : IApplicationCloser
    {
        private Context _context;

        public ApplicationCloser_Android(Context context)
        {
            // Only the application context is kept, so no activity is held by this object.
            _context = context.ApplicationContext;
        }

        public void CloseApplication(bool closeMainWindow)
        {
            var manager = (ActivityManager)_context.GetSystemService(Context.ActivityService);
            foreach (var task in manager.AppTasks)
            {
                task.FinishAndRemoveTask();
            }
            if (closeMainWindow)
            {
                // The boolean result of CloseMainWindow is not checked.
                System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
            }
        }
    }
}
