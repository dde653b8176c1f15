/*
 * Runs the update-information check as a WorkManager one-time job that reschedules itself. Start
 * enqueues CoreUpdateNotificationWorker with an optional delay, and DoWork hands off to
 * CoreUpdateNotificationWorkerImp, which blocks on the shared UpdateNotificationWorker logic. When
 * a fetch happens, the next run is enqueued after the delay that the fetch returned.
 * ElapsedTimeSource gives that logic a boot-relative clock and moves wall-clock times onto it.
 */
using Android.Content;
using AndroidX.Work;
using BelriVo.Core.Common.UpdateNotification;
using BelriVo.Core.Droid.Utility;
using System;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.UpdateNotification.Utility;

namespace BelriVo.Core.Droid.UpdateNotification
{
    /// <summary>
    /// 本ClassはDI非対応
    /// 
    /// AndroidXのReflection参照周りで不具合があり、
    /// 古いAndroidXからの移行は難しいため、
    /// 共通部分を再実装している。
    /// （アルゴリズムも差異あり）
    /// </summary>
    public class CoreUpdateNotificationWorker : Worker
    {
        private const string LogTag = "CoreUpdateNotificationWorker";

        /// <summary>
        /// Created per worker instance; OnStopped cancels the token that this instance's DoWork
        /// created.
        /// </summary>
        private readonly IWorker _imp = new CoreUpdateNotificationWorkerImp();

        public CoreUpdateNotificationWorker(Context context, WorkerParameters workerParams) : base(context, workerParams)
        {
        }

        public static void Start(Context context)
        {
            Start(context, 0);
        }

        public static void Start(Context context, long delay)
        {
            // The delay is in milliseconds, and Start(context) passes 0 for an immediate run; each
            // call enqueues a new request rather than replacing an existing one.
            var request =
                (OneTimeWorkRequest.Builder.From<CoreUpdateNotificationWorker>())
                .SetInitialDelay(delay, Java.Util.Concurrent.TimeUnit.Milliseconds)
                .Build() as OneTimeWorkRequest;

            WorkManager.GetInstance(context)
                .Enqueue(request);
        }

        public override ListenableWorker.Result DoWork()
        {
            var result = _imp.DoWork(ApplicationContext, this.InputData);
            return result;
        }

        public override void OnStopped()
        {
            _imp.OnStopped();
        }
    }

    public class CoreUpdateNotificationWorkerImp : IWorker
    {
        private CancellationTokenSource _cancellationTokenSource;
        public void OnStopped()
        {
            _cancellationTokenSource?.Cancel();
        }

        public ListenableWorker.Result DoWork(Context context, AndroidX.Work.Data data)
        {
            // A new source is made for each run; if OnStopped comes before this line, there is
            // nothing to cancel yet.
            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;
            // Wait blocks the WorkManager background thread until the async check completes,
            // because DoWork must return its result synchronously.
            Task.Run(async () =>
            {
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var worker = new UpdateNotificationWorker(new ElapsedTimeSource());
                    await worker.InitializeAsync().ConfigureAwait(false);

                    // If no fetch is due, the job ends without enqueuing another run.
                    if (!await worker.NeedsFetchUpdateInformation().ConfigureAwait(false))
                    {
                        return;
                    }

                    cancellationToken.ThrowIfCancellationRequested();
                    var result = await worker.RequestInfomationsAsync(cancellationToken).ConfigureAwait(false);

                    // Rescheduling happens only after a completed fetch; the next run is another
                    // one-time request delayed by NextFetchDelay milliseconds.
                    SetNextUpdateNotificationAlarm(context, result.NextFetchDelay);
                    return;
                }
                catch (Exception)
                { }
            }).Wait();
            // Success is returned in every case, because the catch swallows cancellation and any
            // thrown exception; after such a failure no next run is enqueued.
            return ListenableWorker.Result.InvokeSuccess();
        }

        private void SetNextUpdateNotificationAlarm(Context context, long nextFetchDelay)
        {
            CoreUpdateNotificationWorker.Start(context, nextFetchDelay);
        }
    }

    /// <summary>
    /// Androidの経過時間(起動以降(Sleep時もカウントする))
    /// UpdateNotificationSettings.NextFetchUpdateTimeMilliSecは　
    /// システムの日時と無関係に利用できる値が必要なため
    /// 独自の時間ソースを用いる
    /// 
    /// UnixTime時間はシステムの時間とAPIの返却する時刻を差で計算する
    /// </summary>
    public class ElapsedTimeSource : TimeSource
    {
        public override long GetCurrentTimeMilliseconds()
        {
            // ElapsedRealtime counts milliseconds since boot, including deep sleep, and is
            // unaffected by changes to the system clock.
            return Android.OS.SystemClock.ElapsedRealtime();
        }

        public override long? Translate(long? millis)
        {
            if (millis == null)
            {
                return null;
            }

            // A null value passes through above, and values not recognised as Unix time are taken
            // as already on the elapsed clock and returned unchanged.
            if (!IsUnixTime(millis.Value))
            {
                return millis;
            }
            // diff is the wall-clock time at boot. Example: wall time 1,000,000 and elapsed
            // 400,000 give a diff of 600,000, so a Unix time of 1,060,000 becomes 460,000, still
            // 60,000 ms ahead on the elapsed clock.
            var diff = Java.Lang.JavaSystem.CurrentTimeMillis() - Android.OS.SystemClock.ElapsedRealtime();
            return millis - diff;
        }
    }
}
