/*
 * Answers a last-modified query. Execute loads the stored backup info on a thread-pool task and
 * then broadcasts the last update time back to the requesting package. The request's action picks
 * the reply path. The auemail action gets a broadcast restricted to holders of a permission. Any
 * other action gets a plain broadcast, sent only when the calling package passes the signature
 * check. Both paths return the built intent whether or not it was sent.
 */
using Android.App;
using Android.Content;
using AndroidX.Work;
using BelriVo.Core.DataStore;
using BelriVo.Core.Utility;
using DRARINIX.Backup;
using DRARINIX.Common.Droid.InAppBackup;
using DRARINIX.Common.Droid.Security;
using DRARINIX.Permissions;
using DRARINIX.Resources;
using System;
using System.Threading.Tasks;


namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// 前回バックアップデータの最終変更日時の取得と、VMessageバックアップアプリへの通知を行う
    /// </summary>
    public class GetExportLastModifiedAction : AbstractBackupRequestAction
    {
        internal ISignatureChecker SignatureChecker
        {
            private get;
            set;
        } = new SignatureCheckerImp();

        private IBackupInfo BackupInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Uses the application context and a new CommonDataStore, so a broadcast receiver can
        /// build it with only the request Data.
        /// </summary>
        public GetExportLastModifiedAction(global::AndroidX.Work.Data request)
            : base(global::Android.App.Application.Context, new CommonDataStore(), request)
        {
        }

        public Task<Intent> Execute()
        {
            return Task.Run<Intent>(async () =>
            {
                // BackupInfo has to be loaded before NotifyResult reads it. If NotifyResult is
                // called without Execute, BackupInfo stays null and the current time is reported.
                BackupInfo = await DataStore.GetBackupInfoAsync();
                return NotifyResult();
            });
        }

        /// <summary>
        /// 前回書き出し日時をVMessageバックアップアプリに通知する
        /// </summary>
        /// <returns>リクエストのIntent</returns>
        public Intent NotifyResult()
        {
            var action = Request.GetString("KeyAction");

            // Only this exact action uses the permission path. Every other value, including null,
            // goes through the signature-check path.
            if ("com.drarinix.android.auemail.export_last_modified_request".Equals(action))
            {
                // パーミッションチェック
                return NotifyResultWithPermission();
            }

            return NotifyResultWithSignatureCheck();
        }

        /// <summary>
        /// パーミッションチェックあり
        /// </summary>
        /// <returns></returns>
        private Intent NotifyResultWithPermission()
        {
            var result = new Intent();
            result.SetAction("com.drarinix.android.auemail.export_last_modified_result");
            result.SetPackage(PackageName);
            // SetPackage alone limits delivery to the calling app. The class is added only when
            // both names are known, which makes the intent explicit.
            if (PackageName != null && ClassName != null)
            {
                result.SetClassName(PackageName, ClassName);
            }
            var now = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now);
            // Fallback rule: with no stored info, or a TargetLastUpdateDate of -1, the current
            // time in Unix milliseconds is sent instead.
            var lastModified = BackupInfo == null ? now : BackupInfo.TargetLastUpdateDate;
            if (lastModified == -1)
            {
                lastModified = now;
            }
            result.PutExtra("last_modified", lastModified);

            // Only receivers holding this permission get the reply.
            SendBroadcast(result, "com.drarinix.android.auemail.permission.vmessage");
            return result;
        }

        /// <summary>
        /// 署名チェックあり
        /// </summary>
        /// <returns></returns>
        private Intent NotifyResultWithSignatureCheck()
        {
            var result = new Intent();
            result.SetAction("com.drarinix.android.aumail.export_last_modified_result");
            result.SetPackage(PackageName);
            if (PackageName != null && ClassName != null)
            {
                result.SetClassName(PackageName, ClassName);
            }
            var now = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now);
            var lastModified = BackupInfo == null ? now : BackupInfo.TargetLastUpdateDate;
            if (lastModified == -1)
            {
                lastModified = now;
            }
            result.PutExtra("last_modified", lastModified);

            // The check is made on the package named in the request, not on an intent. If it
            // fails, nothing is sent, but the intent is still returned.
            if (SignatureChecker.IsValidSignature(Context, PackageName))
            {
                SendBroadcast(result);
            }
            return result;
        }

        /// <summary>
        /// Both overloads are virtual, so a subclass can intercept the reply instead of sending it
        /// through Context.
        /// </summary>
        public virtual void SendBroadcast(Intent result, string permission)
        {
            Context.SendBroadcast(result, permission);
        }

        public virtual void SendBroadcast(Intent result)
        {
            Context.SendBroadcast(result);
        }
    }
}
