/*
 * Runs daily mailbox housekeeping as a WorkManager job. DrarinixUpdateMessageWorker schedules
 * itself as unique periodic work or one-time work and forwards DoWork and OnStopped to
 * DrarinixUpdateMessageWorkerImp. The implementation promotes the worker to the foreground and
 * flushes body data. For each non-Exchange account it then moves old inbox mail to the old box and
 * requests a daily sync; for the primary account it also moves expired old-box mail to trash and
 * purges trash. Cancellation from OnStopped is checked between steps, and a backup size export is
 * requested at the end, while the broadcast receiver only logs its own action.
 */
using Android.App;
using Android.Content;
using Android.Util;
using AndroidX.Work;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid.Notification;
using BelriVo.Core.Notification;
using BelriVo.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRARINIX.Common.Account;

using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Droid.Utility;
using BelriVo.Core.Logging;
using BelriVo.Core;
using DRARINIX.MImap.Droid;
using DRARINIX.Resources;
using Unity;
using Java.Util.Concurrent;
using Logging = BelriVo.Core.Logging.Logging;

namespace DRARINIX.Common.Droid.UpdateMessage
{
    public class DrarinixUpdateMessageReceiver : BroadcastReceiver
    {
        public const string ActionKey = "DrarinixUpdateMessageReceiver.Action";
        private const string LogTag = "DrarinixUpdateMessageReceiver";

        public override void OnReceive(Context context, Intent intent)
        {
            if (ActionKey != intent.Action) return;
            Log.Info(LogTag, " OnReceive() " + DateTime.Now.ToString());
        }
    }

    public class DrarinixUpdateMessageWorker : Worker
    {
        private const string LogTag = "DrarinixUpdateMessageWorker";
        private readonly IWorker _imp;

        /// <summary>
        /// initialDelay is in milliseconds. The work is unique under the name LogTag with the
        /// Replace policy, so calling Start again cancels the existing schedule and begins a new
        /// one-day cycle after the new delay.
        /// </summary>
        public static void Start(Context context, long initialDelay)
        {
            Android.Util.Log.Debug(LogTag, $"DrarinixUpdateMessageWorker.Start({initialDelay}) Start");

            // The input data is empty, so HandleAction falls back to its default body-data
            // timeout.
            var inputData = new Data.Builder().Build();
            var getMessageWorkRequest = PeriodicWorkRequest.Builder.From<DrarinixUpdateMessageWorker> (TimeSpan.FromDays(1))
                .SetInitialDelay(initialDelay, TimeUnit.Milliseconds)
                .SetInputData(inputData)
                .Build() as PeriodicWorkRequest;
            WorkManager.GetInstance(context).EnqueueUniquePeriodicWork(LogTag, ExistingPeriodicWorkPolicy.Replace,
                getMessageWorkRequest);
        }

        /// <summary>
        /// Enqueues plain, non-unique one-time work, so each call adds another run alongside any
        /// periodic schedule.
        /// </summary>
        public static void StartOneTime(Context context, long initialDelay)
        {
            Android.Util.Log.Debug(LogTag, $"DrarinixUpdateMessageWorker.StartOneTime({initialDelay}) Start");

            var inputData = new Data.Builder().Build();
            var getMessageWorkRequest = OneTimeWorkRequest.Builder.From<DrarinixUpdateMessageWorker>()
                .SetInitialDelay(initialDelay, TimeUnit.Milliseconds)
                .SetInputData(inputData)
                .Build();
            WorkManager.GetInstance(context).Enqueue(getMessageWorkRequest);
        }

        public DrarinixUpdateMessageWorker(Context context, WorkerParameters workerParams) : base(context, workerParams)
        {
            _imp = new DrarinixUpdateMessageWorkerImp(this);
        }

        public override ListenableWorker.Result DoWork()
        {
            return _imp.DoWork(ApplicationContext, InputData);
        }

        public override void OnStopped()
        {
            // Signals the token that HandleAction checks between steps; a step that is already
            // running is not interrupted.
            _imp.OnStopped();
        }
    }

    public class DrarinixUpdateMessageWorkerImp : IWorker
    {
        private const string LogTag = "DrarinixUpdateMessageWorkerImp";
        private const string UpdateMessageServiceName = "com.drarinix.android.auemail.UpdateMessageService";
        /// <summary>
        /// In days: inbox mail older than this goes to the old box, and the same value is the base
        /// added to RemovePeriodDays for the trash move.
        /// </summary>
        private const int DayMarkAsOldMail = 90;
        /// <summary>
        /// In days: trash messages older than this are deleted, for the primary account only.
        /// </summary>
        private const int DayExpiredTrashMessage = 7;

        private const string ExtraPutOutBodyTimeOut = "ExtraPutOutBodyTimeOut";

        private const long DefaultPutOutBodyDataTimeOut = 60000L;

        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Held weakly so this object does not keep the worker alive; if the worker has been
        /// collected, StartForeground skips SetForegroundAsync.
        /// </summary>
        private readonly WeakReference<Worker> _parent = new WeakReference<Worker>(null);

        public DrarinixUpdateMessageWorkerImp(Worker parent)
        {
            _parent.SetTarget(parent);
        }

        public ListenableWorker.Result DoWork(Context context, Data data)
        {
            Android.Util.Log.Debug(LogTag, $"DrarinixUpdateMessageWorkerImp.DoWork() start");
            StartForeground();
            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;

            // DoWork is synchronous and WorkManager treats the work as finished when it returns,
            // so the async chain is blocked on with Wait. Every exception is logged inside the
            // lambda, including the OperationCanceledException from a cancelled token, so Wait
            // does not throw and the result is success in every case.
            Task.Run(async () =>
                {
                    try
                    {
                        await HandleAction(data, cancellationToken);
                    }
                    catch (Exception e)
                    {
                        Log.Info(LogTag, "Run: " + e);
                    }
                })
                .Wait();

            Android.Util.Log.Debug(LogTag, $"DrarinixUpdateMessageWorkerImp.DoWork() end");
            return ListenableWorker.Result.InvokeSuccess();
        }

        private async Task PutOutBodyDataAsync(CommonDataStore dataStore)
        {
            await dataStore.PutOutBodyDataAsync(DefaultPutOutBodyDataTimeOut);
        }

        public void OnStopped()
        {
            _cancellationTokenSource?.Cancel();
        }

        private void StartForeground()
        {
            var notification = new NotificationContainerBuilder(NotificationType.UpdateMessage)
                .Account(null)
                .Priority(NotificationPriority.Low)
                .Title(DrarinixResources.UpdateMessageNotification)
                .AutoCancel(true)
                .Build();

            // The cast requires the registered IPlatformNotificationService to also implement
            // INotificationServiceAndroid; otherwise it throws InvalidCastException.
            var notificationService = (INotificationServiceAndroid) DependencyManager.Instance.Container
                .Resolve<IPlatformNotificationService>();
            var androidNotification = notificationService.CreateNotification(notification);

            if (_parent.TryGetTarget(out var w))
            {
                // 12 is the notification ID passed to ForegroundInfo together with the built
                // notification.
                w.SetForegroundAsync(new ForegroundInfo(12, androidNotification));
            }
        }

        private async Task HandleAction(Data data, CancellationToken cancellationToken)
        {
            // In milliseconds; falls back to 60000 when the key is absent, which is the case for
            // all work enqueued by the Start methods.
            var putOutBodyTimeOut =
                data.GetLong(ExtraPutOutBodyTimeOut, DefaultPutOutBodyDataTimeOut);

            // Body data is put out before any account is examined, so this runs even when no
            // account qualifies.
            await new CommonDataStore().PutOutBodyDataAsync(putOutBodyTimeOut);

            var accountManager = AccountManager();
            var accounts = await AccountsUseForScheduleAsync(accountManager);

            // With no non-Exchange accounts the run ends here, and no export-size request is sent.
            if (!accounts.Any()) return;

            // Fetched once, so each account can be compared by AccountId to decide whether the
            // trash steps apply.
            var primary = await DrarinixAccountManager.GetPrimaryAccountAsync(accountManager);
            var resolver = ResolverUseForSchedule();
            var dataStore = new CommonDataStore();

            var context = Android.App.Application.Context;

            foreach (var account in accounts)
            {
                // Cancellation is checked between steps rather than inside them; the thrown
                // OperationCanceledException ends the loop and is caught in DoWork.
                cancellationToken.ThrowIfCancellationRequested();

                // 受信箱からお知らせボックスへ 90日
                await MoveMessageToOldBoxAsync(account, resolver, dataStore);

                cancellationToken.ThrowIfCancellationRequested();

                // サーバ同期対象メール同期
                RequestSyncTargetMessages(account, resolver, dataStore);

                if (account.AccountId == primary.AccountId)
                {
                    // お知らせボックスからゴミ箱へ 90日 + used
                    await MoveMessageToTrashAsync(account, accountManager, resolver, dataStore);

                    cancellationToken.ThrowIfCancellationRequested();

                    // ゴミ箱の消去 7日
                    await DeleteMessageFromTrashAsync(account, resolver);

                    cancellationToken.ThrowIfCancellationRequested();
                }
            }

            ExportSizeCalculateAfterActionOnContext(context);
        }

        private async Task MoveMessageExpiredDayAsync(int expireDay, IAccount account, FolderType fromFolder,
            FolderType toFolder, IAccountBehaviorResolver resolver, CommonDataStore dataStore)
        {
            var folders = (await dataStore.GetFolderListAsync(account));
            // Uses the first folder of the source type. FolderId is nullable here, so a missing
            // folder yields null rather than throwing.
            var folderId = folders.FirstOrDefault(x => x.FolderType == fromFolder)?.FolderId;

            if (folderId != null)
            {
                await resolver.Resolve(account).MessageBehavior.MoveOldMessagesAsync(account, expireDay, folderId.Value,
                    toFolder);
                Log.Debug(LogTag, $" Daily move message from {fromFolder} to {toFolder} at {DateTime.Now}");
            }
            else
            {
                Log.Info(LogTag, "Folder not found");
            }
        }

        private async Task DeleteMessageExpiredDayAsync(int expireDay, IAccount account,
            IAccountBehaviorResolver resolver)
        {
            await resolver.Resolve(account).MessageBehavior.DeleteMessagesInTrashAsync(account, expireDay);
            Log.Debug(LogTag, $" Daily delete expired message in trash at {DateTime.Now}");
        }

        private async Task MoveMessageToOldBoxAsync(IAccount account, IAccountBehaviorResolver resolver,
            CommonDataStore dataStore)
        {
            var expiredDay = ExpiredDayForMoveInboxMessageToOld();
            await MoveMessageExpiredDayAsync(expiredDay, account, FolderType.Inbox, FolderType.OldBox, resolver,
                dataStore);
        }

        private async Task MoveMessageToTrashAsync(IAccount account, AccountManager accountManager,
            IAccountBehaviorResolver resolver, CommonDataStore dataStore)
        {
            var expireDay = await ExpiredDayMoveMessageToTrashAsync(accountManager);
            // Example: RemovePeriodDays 30 gives 120, which exceeds 90, so old-box messages older
            // than 120 days go to trash. RemovePeriodDays 0 gives exactly 90, so the move is
            // skipped, as it is for any negative value.
            if (expireDay > DayMarkAsOldMail) // 90
                await MoveMessageExpiredDayAsync(expireDay, account, FolderType.OldBox, FolderType.Trash, resolver,
                    dataStore);
        }

        private async Task DeleteMessageFromTrashAsync(IAccount account, IAccountBehaviorResolver resolver)
        {
            var expiredDay = ExpiredDayDeleteTrashMessage(); // 7
            await DeleteMessageExpiredDayAsync(expiredDay, account, resolver);
        }

        private void RequestSyncTargetMessages(IAccount account, IAccountBehaviorResolver resolver,
            CommonDataStore dataStore)
        {
            // A synchronous call that hands the shared data store to the account's sync behaviour;
            // the loop continues once it returns.
            resolver.Resolve(account).SyncActionBehavior.DailySync(dataStore);
        }

        private void ExportSizeCalculateAfterActionOnContext(Context context)
        {
            // Requests an export-size calculation by handing BackupRequestWorker an intent that
            // names this app's package as calling_package.
            var intent = new Intent("com.drarinix.android.auemail.export_size_request");
            intent.PutExtra("calling_package", context.PackageName);
            BackupRequestWorker.Start(context, intent);
        }

        private int ExpiredDayForMoveInboxMessageToOld()
        {
            return DayMarkAsOldMail;
        }

        private async Task<int> ExpiredDayMoveMessageToTrashAsync(AccountManager accountManager)
        {
            // RemovePeriodDays is always read from the primary account, whichever account is being
            // processed.
            var account = await DrarinixAccountManager.GetPrimaryAccountAsync(accountManager);
            var expireDay = account.RemovePeriodDays + DayMarkAsOldMail;
            return expireDay;
        }

        private int ExpiredDayDeleteTrashMessage()
        {
            return DayExpiredTrashMessage;
        }

        /// <summary>
        /// Exchange accounts are left out of every scheduled step. Because the method is internal
        /// virtual, a subclass in this assembly can supply its own account list.
        /// </summary>
        internal virtual async Task<List<IAccount>> AccountsUseForScheduleAsync(AccountManager accountManager)
        {
            var accounts = await accountManager
                .GetAllAccountAsync();
            return accounts.Where(x =>
                    x.ProtocolType != BelriVo.Core.Protocol.ProtocolType.Exchange)
                .ToList();
        }

        private IAccountBehaviorResolver ResolverUseForSchedule()
        {
            return DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
        }

        /// <summary>
        /// Creates a new AccountManager on each call; HandleAction calls it once and shares that
        /// instance across the whole run.
        /// </summary>
        internal virtual AccountManager AccountManager()
        {
            return new AccountManager();
        }
    }
}
