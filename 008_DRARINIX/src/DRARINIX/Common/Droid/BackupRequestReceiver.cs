/*
 * Receives broadcast requests about message export and import. It drops any request whose action
 * is null or whose sender fails the signature check, then routes each known action to an
 * IBackupRequestReceiver. Every action is accepted under two package spellings. Size, import and
 * export requests are queued on a background worker, cancel actions cancel that worker's work,
 * last-modified queries run GetExportLastModifiedAction, and the dialog-info query is answered
 * through the broadcast's result extras. BackupRequestReceiverImp is the default route.
 */
using Android.App;
using Android.OS;
using Android.Content;
using AndroidX.Work;
using DRARINIX.Permissions;
using BelriVo.Core;
using DRARINIX.InAppBackup;
using DRARINIX.Backup;
using DRARINIX.Resources;
using DRARINIX.Common.Droid.InAppBackup;
using Android.Content.Res;
using BelriVo.Core.Logging;
using DRARINIX.MImap.Droid.Secure;
using BelriVo.Core.Droid.Utility;
using DRARINIX.Common.Droid;
using DRARINIX.Common.Droid.Security;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// VMessage バックアップ機能の、受信オブジェクト
    /// </summary>
    public class BackupRequestReceiver : BroadcastReceiver
    {
        private const string TAG = "BR_Backup";

        /// <summary>
        /// Both collaborators have internal setters, so code inside the assembly can replace the
        /// default implementations before OnReceive runs.
        /// </summary>
        internal IBackupRequestReceiver _imp { private get; set; } = new BackupRequestReceiverImp();

        internal ISignatureChecker SignatureChecker
        {
            private get;
            set;
        } = new SignatureCheckerImp();

        /// <summary>
        /// 受信時の処理
        /// </summary>
        /// <param name="context">生成元Service</param>
        /// <param name="intent">intent</param>
        public override void OnReceive(Context context, Intent intent)
        {
            var aciton = intent.Action;
            // The null check comes before the signature check, so an action-less intent never
            // reaches the checker.
            if (aciton == null)
            {
                return;
            }
            else if (!SignatureChecker.IsValidSignature(context, intent))
            {
                return;
            }

            // The reply is not a new intent. The dialog type and wording are written into this
            // broadcast's result extras for the sender to read back.
            if (aciton.Equals("com.drarinix.android.auemail.get_export_dialog_info")
                || aciton.Equals("com.drarinix.android.aumail.get_export_dialog_info"))
            {
                var result = new Bundle();
                result.PutInt("dialog_type",
                               DialogTypeUtil.ToInt(DialogType.NotConfirm));
                result.PutString("wording", DrarinixResources.BackupInfo);
                _imp.HandleExportDialogInfo(this, result);
            }
            else if (aciton.Equals("com.drarinix.android.auemail.export_cancel")
                || aciton.Equals("com.drarinix.android.aumail.export_cancel"))
            {
                _imp.CancelExportWork(context);
            }
            else if (aciton.Equals("com.drarinix.android.auemail.export_size_request")
                || aciton.Equals("com.drarinix.android.aumail.export_size_request")
                || aciton.Equals("com.drarinix.android.auemail.import_request")
                || aciton.Equals("com.drarinix.android.aumail.import_request")
                || aciton.Equals("com.drarinix.android.auemail.export_request")
                || aciton.Equals("com.drarinix.android.aumail.export_request"))
            {
                // Under the app-screen restriction, only the aumail-spelled import and export
                // requests get a cancel notice and stop here. Size requests and the auemail
                // spellings fall through and are still queued.
                if (DrarinixOperationRestrictManager.OperationRestrictState == RestrictState.RestrictDisplayAppScreen)
                {
                    if (aciton.Equals("com.drarinix.android.aumail.import_request"))
                    {
                        _imp.NotifyImportCancel(context, intent);
                        return;
                    }
                    else if (aciton.Equals("com.drarinix.android.aumail.export_request"))
                    {
                        _imp.NotifyExportCancel(context, intent);
                        return;
                    }
                }
                // Every accepted request not stopped above, restricted or not, is handed to
                // BackupRequestWorker.Start with the whole intent.
                _imp.EnqueueWork(context, intent);
            return;
            }
            else if (aciton.Equals("com.drarinix.android.auemail.export_last_modified_request") || aciton.Equals("com.drarinix.android.aumail.export_last_modified_request"))
            {
                // This runs inline in the receiver instead of going through the worker queue.
                _imp.GetExportLastModified(intent);
            }
            else if (aciton.Equals("com.drarinix.android.auemail.import_cancel")
                || aciton.Equals("com.drarinix.android.aumail.import_cancel"))
            {
                _imp.CancelImportWork(context);
            }
        }
    }
    /// <summary>
    /// Default IBackupRequestReceiver that forwards each call to BackupRequestWorker,
    /// GetExportLastModifiedAction or the export and import setup operations.
    /// </summary>
    public class BackupRequestReceiverImp : IBackupRequestReceiver
    {
        public void CancelExportWork(Context context)
        {
            BackupRequestWorker.CancelExportWork(context);
        }

        public void CancelImportWork(Context context)
        {
            BackupRequestWorker.CancelImportWork(context);
        }

        public void EnqueueWork(Context context, Intent intent)
        {
            BackupRequestWorker.Start(context, intent);
        }

        public void GetExportLastModified(Intent intent)
        {
            // The intent is converted to Data with the same BackupRequestWorker.ToData used
            // elsewhere. The Task returned by Execute is not awaited, so OnReceive returns before
            // the reply broadcast is sent.
            GetExportLastModifiedAction action = new GetExportLastModifiedAction(BackupRequestWorker.ToData(intent));
            action.Execute();
        }

        public void NotifyExportCancel(Context context, Intent intent)
        {
            // Sending a cancel notice needs a full export instance built from the request. Its
            // writer comes from the content-URI helper bound to the application's ContentResolver.
            ExportServiceSetupOperation exportSetupOperation = new(AndroidContentUriHelper.GetFactory(context.ApplicationContext.ContentResolver).GetWriter());
            IVMessageExport vMessageExport = exportSetupOperation.CreateExportInstanceFromIntent(BackupRequestWorker.ToData(intent));
            vMessageExport.NotifyStartCancel(DrarinixResources.BackupFailRunningInAppBackup);
        }

        public void NotifyImportCancel(Context context, Intent intent)
        {
            // This mirrors NotifyExportCancel but takes a reader and an import instance, and it
            // reports the restore-specific message.
            ImportServiceSetupOperation importSetupOperation = new(AndroidContentUriHelper.GetFactory(context.ApplicationContext.ContentResolver).GetReader());
            IVMessageImport vMessageImport = importSetupOperation.CreateImportInstanceFromIntent(BackupRequestWorker.ToData(intent));
            vMessageImport.NotifyStartCancel(DrarinixResources.RestoreFailRunningInAppBackup);
        }

        public void HandleExportDialogInfo(BroadcastReceiver context, Bundle bundle)
        {
            // The parameter is the receiver itself, not a Context. SetResultExtras puts the bundle
            // on the broadcast currently being handled.
            context.SetResultExtras(bundle);
        }
    }
}
