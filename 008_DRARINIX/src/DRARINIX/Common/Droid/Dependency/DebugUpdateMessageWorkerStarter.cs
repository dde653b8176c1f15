/*
 * Starts a one-time DrarinixUpdateMessageWorker run with the given delay, using the application
 * context.
 */
using Android.App;
using DRARINIX.Common.Droid.UpdateMessage;
using DRARINIX.Dependency;

namespace DRARINIX.Common.Droid.Dependency
{
    public class DebugUpdateMessageWorkerStarter : IDebugUpdateMessageWorkerStarter
    {
        public void StartWorker(long delay)
        {
            DrarinixUpdateMessageWorker.StartOneTime(Application.Context, delay);
        }
    }
}
