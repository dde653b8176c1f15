/*
 * Enqueues a one-time WorkManager request that runs RegularProcessWakerWorker after a five-minute
 * delay.
 */
using Android.App;
using AndroidX.Work;
using BelriVo.Core.Logging;
using System;

namespace DRARINIX.Common.Droid.FastLaunch
{
    public class RegularProcessWakerHelper : IRegularProcessWakerHelper
    {
        private const string Tag = "RegularProcessWakerHelper";

        public void Schedule()
        {
            var work = new OneTimeWorkRequest.Builder(typeof(RegularProcessWakerWorker))
                    .SetInitialDelay(TimeSpan.FromMinutes(5))
                    .Build();
            // As unique work under the worker's name, a new request is chained after any pending
            // work of that name, or else starts a new sequence.
            WorkManager.GetInstance(Application.Context).EnqueueUniqueWork(nameof(RegularProcessWakerWorker), ExistingWorkPolicy.AppendOrReplace, work);
        }
    }
}
