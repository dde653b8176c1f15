/*
 * Forms a repeating chain. When WorkManager runs the worker, it builds a helper and a service
 * around a RegularProcessWaker, and the waker enqueues the same worker again five minutes later,
 * so each run schedules the next one. The service's internal constructor takes an
 * IRegularProcessWaker directly, so the waker can be swapped.
 */
using Android.App;
using Android.Content;
using AndroidX.Work;
using BelriVo.Core.Logging;

namespace DRARINIX.Common.Droid.FastLaunch
{
    public class RegularProcessWakerWorker : Worker
    {
        private const string Tag = "RegularProcessWakerWorker";

        public RegularProcessWakerWorker(Context context, WorkerParameters workerParams)
            : base(context, workerParams)
        {
        }

        public override ListenableWorker.Result DoWork()
        {
            var helper = new RegularProcessWakerHelper();
            var service = new RegularProcessWakerServiceImp(helper);
            service.DoWork();
            // Success is reported once the next run is queued, and the service's boolean result is
            // not used.
            return Result.InvokeSuccess();
        }
    }

    /// <summary>
    /// RegularProcessWakerWorkerの情報を処理する
    /// </summary>
    internal class RegularProcessWakerServiceImp
    {
        private readonly IRegularProcessWaker _regularProcessWaker;

        public RegularProcessWakerServiceImp(IRegularProcessWakerHelper regularProcessWakerHelper) : this(new RegularProcessWaker(regularProcessWakerHelper))
        {
        }

        internal RegularProcessWakerServiceImp(IRegularProcessWaker waker)
        {
            _regularProcessWaker = waker;
        }

        /// <summary>
        /// サービス
        /// </summary>
        /// <returns></returns>
        public bool DoWork()
        {
            _regularProcessWaker.ResetScheduleIfNeeded();
            return true;
        }
    }
}
