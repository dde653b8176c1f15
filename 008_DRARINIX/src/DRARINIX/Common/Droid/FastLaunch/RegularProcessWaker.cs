/*
 * Hands rescheduling of the wake-up worker to an injected helper. ResetScheduleIfNeeded checks no
 * condition and calls the helper's Schedule on every call.
 */
using Android.App;
using AndroidX.Work;
using BelriVo.Core.Logging;

namespace DRARINIX.Common.Droid.FastLaunch
{
    /// <summary>
    /// プロセスのkillを防ぐ為のクラス
    /// </summary>
    public class RegularProcessWaker : IRegularProcessWaker
    {
        private const string Tag = "RegularProcessWaker";
        private IRegularProcessWakerHelper _regularProcessWakerHelper;

        public RegularProcessWaker(IRegularProcessWakerHelper helper)
        {
            _regularProcessWakerHelper = helper;
        }

        /// <summary>
        /// RegularProcessWaker用のWorkerを再度スケジュールする
        /// </summary>
        public void ResetScheduleIfNeeded()
        {
            _regularProcessWakerHelper.Schedule();
        }
    }
}
