/*
 * Runs the backup size check as a JobIntentService: it reads the stored backup info, compares its
 * size with an upper and a lower threshold, and broadcasts a size-over type to a receiver in the
 * app's own package. Above the upper threshold, the size is measured again through the static
 * sizeAction, which EnqueueWork sets or clears before the job runs. A stored
 * NeedNotifyShouldReduceMailData flag makes the "should reduce" broadcast fire once each time the
 * size enters the middle band. The flag is set to true again when the size falls below the lower
 * threshold. A DatabaseFullStorageException during the check is passed to FullStorageHandler, and
 * other exceptions propagate.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.DataStore;
using BelriVo.Core.Droid.Utility;
using System.Threading.Tasks;

namespace DRARINIX.Common.Droid.Backup
{
    /// <summary>
    /// JobIntentService runs as a job on newer Android versions, so the service must require
    /// BIND_JOB_SERVICE. It is not exported, so only this app can start it.
    /// </summary>
    [Service(Name = "com.drarinix.android.quabetro.BackupSizeCheckService", Permission = "android.permission.BIND_JOB_SERVICE", Exported = false)]
    public class BackupSizeCheckService : JobIntentService
    {
        /// <summary>
        /// Static and shared between the enqueueing caller and the worker thread, so the most
        /// recent EnqueueWork call decides which action a pending job uses.
        /// </summary>
        internal static GetExportMessageSizeAction sizeAction { get; set; }

        public static void EnqueueWork(Context context, Intent work)
        {
            sizeAction = null;
            // Both overloads use job ID 1003, because JobIntentService expects one consistent ID
            // for each service class.
            EnqueueWork(context, Java.Lang.Class.FromType(typeof(BackupSizeCheckService)), 1003, work);
        }

        public static void EnqueueWork(Context context, Intent work, GetExportMessageSizeAction action)
        {
            sizeAction = action;
            EnqueueWork(context, Java.Lang.Class.FromType(typeof(BackupSizeCheckService)), 1003, work);
        }

        protected override void OnHandleWork(Intent p0)
        {
            try
            {
                // Application.Context is used instead of the service itself, so broadcasts do not
                // depend on the service's own lifecycle.
                ActionBackupSizeCheck(new BackupSizeCheckContextWrapper(Application.Context));
            }
            catch (DatabaseFullStorageException)
            {
                new FullStorageHandler(Application.Context).HandleFullStorage();
            }
        }

        internal void ActionBackupSizeCheck(IBackupSizeCheckContextWrapper context)
        {
            IBackupInfo backupInfo = TaskUtil.GetResult(() =>
            {
                return new CommonDataStore().GetBackupInfoAsync();
            });

            // Example: a stored size of 500000000 skips this branch and enters the middle one,
            // because it is at least 314572800 but below 2147483648.
            if (backupInfo.BackupSize >= 2147483648.0)
            {
                if (sizeAction == null)
                {
                    // With no action supplied, a GetExportMessageSizeAction is built from empty
                    // Work data. It is cached in the static field and reused by later jobs until
                    // EnqueueWork replaces or clears it.
                    sizeAction = new GetExportMessageSizeAction(new AndroidX.Work.Data.Builder().Build());
                }

                Intent result = TaskUtil.GetResult(() =>
                {
                    return sizeAction.Execute();
                }
                );

                // A result with no "size" extra yields -1, so no broadcast is sent in that case.
                double size = result.GetDoubleExtra("size", -1);

                // The broadcast is sent only when both the stored size and the re-measured size
                // reach the upper threshold.
                if (size >= 2147483648.0)
                {
                    SendSizeOverIntent(context, BackupSizeOverType.MustReduceMailDataSize);
                }
            }
            else if (backupInfo.BackupSize >= 314572800.0)
            {
                if (backupInfo.NeedNotifyShouldReduceMailData == true)
                {
                    // The flag is cleared before the broadcast, so later runs in this band stay
                    // silent until the size drops below the lower threshold.
                    TaskUtil.Wait(() =>
                    {
                        return UpdateBackupNeedNotify(false);
                    }
                    );

                    SendSizeOverIntent(context, BackupSizeOverType.ShouldReduceMailDataSize);
                }
            }
            else if (backupInfo.NeedNotifyShouldReduceMailData == false)
            {
                TaskUtil.Wait(() =>
                {
                    return UpdateBackupNeedNotify(true);
                }
                );
            }
        }

        private static void SendSizeOverIntent(IBackupSizeCheckContextWrapper context, BackupSizeOverType sizeOverType)
        {
            // An explicit component targets the named receiver inside the same package, and the
            // enum is sent as an int under "size_over_type".
            ComponentName componentName = new ComponentName(context.PackageName, "com.drarinix.android.quabetro.BackupSizeOverReceiver");
            Intent intent = new Intent();
            intent.SetComponent(componentName);
            intent.PutExtra("size_over_type", (int)sizeOverType);
            context.SendBroadcast(intent);
        }

        private async Task UpdateBackupNeedNotify(bool needNotify)
        {
            // Only the notify flag is filled in, and the object is wrapped as a LocalBackupInfo
            // for the data-store update call.
            BackupInfoData backupInfoData = new BackupInfoData();
            backupInfoData.NeedNotifyShouldReduceMailData = needNotify;

            BelriVo.Core.Common.DataStore.LocalStore.LocalBackupInfo backupInfo = new BelriVo.Core.Common.DataStore.LocalStore.LocalBackupInfo(backupInfoData);

            await new BelriVo.Core.DataStore.CommonDataStore().UpdateBackupNeedNotifyShouldReduceMailDataAsync(backupInfo).ConfigureAwait(false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
