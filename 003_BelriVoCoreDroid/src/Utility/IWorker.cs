/*
 * Contract for a unit of work that receives a context and input data and returns a WorkManager
 * result; OnStopped does nothing by default.
 */
using Android.Content;

using AndroidX.Work;

namespace BelriVo.Core.Droid.Utility
{
    public interface IWorker
    {
        ListenableWorker.Result DoWork(Context context, AndroidX.Work.Data data);

        void OnStopped() { }
    }
}
