/*
 * Queues a one-time Android WorkManager job that runs JobScheduler.ClientToServerStartWorker for
 * one account. The account ID is passed as the job's input data under the
 * ProtocolJobSchedulerConstant.AccountId key, so the worker can tell which account to process. A
 * network-connected constraint holds the job back until the device is online. Each call adds a new
 * independent request, so calling twice for the same account queues two jobs.
 */
using AndroidX.Work;
using BelriVo.Core.Common;
using BelriVo.Core.Connectivity;
using BelriVo.Core.Logging;

namespace BelriVo.Core.Droid
{
    /// <summary>
    /// Connectivity service android.
    /// </summary>
    public class ConnectivityService_Android : IConnectivityService
    {
        private const string Tag = nameof(ConnectivityService_Android);

        /// <summary>
        /// Schedules the connectivity.
        /// </summary>
        public void ScheduleClientToServer(IAccount account)
        {
            // アカウントIDをエントリーに設定
            var data = new AndroidX.Work.Data.Builder()
                .PutInt(JobScheduler.ProtocolJobSchedulerConstant.AccountId, account.AccountId)
                .Build();

            // 制約(Constraints)を作成(ネットワークにつながっている)
            Constraints constraints = new Constraints.Builder()
                .SetRequiredNetworkType(NetworkType.Connected)
                .Build();

            // ClientToServerStartWorkerのスタートエントリーの作成
            OneTimeWorkRequest downloadQueueWorkRequest = OneTimeWorkRequest.Builder.From<JobScheduler.ClientToServerStartWorker>()
                .SetInputData(data)
                .SetConstraints(constraints)
                .Build();

            // スケジューラーに追加する
            WorkManager.GetInstance(BelriVoCoreApplication.Instance).Enqueue(downloadQueueWorkRequest);             
        }

        public void StopScheduleClientToServer(IAccount account) { }
    }
}
