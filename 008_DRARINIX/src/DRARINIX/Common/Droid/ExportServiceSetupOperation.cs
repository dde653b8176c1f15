/*
 * Turns the key/value data of a WorkManager job into a ready VMessageExport.
 * CreateSourceFromIntent copies the caller package and class, zip file name, destination path and
 * optional target URI into an ExportSource, then makes sure the work folder exists.
 * CreateExportInstance adds a progress notification, a file manager, the resolved observer and the
 * content URI writer passed to the constructor. The static GetWorkPath and CreateFolderIfNeeded
 * are also used by the import setup.
 */
using System;
using System.Collections.Generic;
using Android.App;
using BelriVo.Core;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.UI.Resources;
using DRARINIX.Backup;
using DRARINIX.Resources;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Unity;
using static DRARINIX.Backup.ContentUriHelper;
using AndroidXBackground = AndroidX.Work;

namespace DRARINIX.Common.Droid
{
    internal class ExportServiceSetupOperation : IExportServiceSetupOperation
    {
        private readonly IWriter _uriWriter;

        internal ExportServiceSetupOperation(IWriter uriWriter)
        {
            _uriWriter = uriWriter;
        }

        public IVMessageExport CreateExportInstanceFromIntent(AndroidXBackground.Data data)
        {
            var source = CreateSourceFromIntent(data);
            return CreateExportInstance(source, data.GetString("KeyAction"), _uriWriter);
        }

        private static IVMessageExport CreateExportInstance(ExportSource source, string action,
            IWriter uriWriter)
        {
            // 移送キャンセルダイアログ表示用のアクティビティパス
            string className = action == "com.drarinix.android.auemail.export_request"
                ? $"com.drarinix.android.auemail.{nameof(BackupRestoreCancelDialogActivity)}"
                : $"com.drarinix.android.aumail.{nameof(GooglePlayBackupRestoreCancelDialogActivity)}";
            // userInfo carries the activity class to open, plus the "type" and "InAppBackup"
            // values that BackupRestoreCancelDialogActivity reads back. InAppBackup is null unless
            // the source is an in-app backup. Only the export request action selects
            // BackupRestoreCancelDialogActivity; any other action, including null, selects the
            // other activity.
            var userInfo = new Dictionary<string, object>
            {
                {"_CLASS_NAME_", className},
                //移送中ダイアログキャンセル表示を促すダイアログ表示のための処理
                {"type", "export"},
                {"InAppBackup", source.IsInAppBackup ? "BackupTypeInAppBackup" : null}
            };
            // A high-priority notification with no account that cannot be swiped away and is not
            // removed when tapped.
            var notification = new ProgressNotification(new NotificationContainerBuilder(NotificationType.AdHoc)
                .Account(null)
                .Priority(NotificationPriority.High).Title(DrarinixResources.BackupProgressNotification)
                .IsNotErasable(true).AutoCancel(false).UserInfo(userInfo));
            var fileManager = new ExportVMessageFileManager();
            var observer = DependencyManager.Instance.Container.Resolve<IVMessageObserver>();
            var export = new VMessageExport(source, observer, fileManager, notification, uriWriter);
            return export;
        }

        private static ExportSource CreateSourceFromIntent(AndroidXBackground.Data data)
        {
            var source = new ExportSource();

            var packageName = data.GetString("calling_package");
            var className = data.GetString("calling_class");
            source.PackageName = packageName;
            source.ClassName = className;

            var zipFileName = GetZipFileNameFromIntent(data);
            source.ZipFileName = zipFileName;

            var exportDestination = GetTargetPathFromIntent(data);
            source.TargetPath = exportDestination;

            // TargetUri is set only when TargetPath is present. The Uri constructor throws for a
            // string it cannot parse as an absolute URI.
            var targetPath = data.GetString("TargetPath");
            if (targetPath is not null)
            {
                source.TargetUri = new Uri(targetPath);
            }

            var workPath = GetWorkPath();
            source.WorkPath = workPath;

            CreateFolderIfNeeded(workPath);
            // A missing InAppBackup value counts as false.
            source.IsInAppBackup = data.GetBoolean("InAppBackup", false);
            return source;
        }

        private static string GetZipFileNameFromIntent(AndroidXBackground.Data data)
        {
            var zipFileName = data.GetString("fileName");
            return zipFileName;
        }

        private static string GetTargetPathFromIntent(AndroidXBackground.Data data)
        {
            var targetPath = data.GetString("path");
            return targetPath;
        }

        internal static string GetWorkPath()
        {
            // A hidden work folder under the app-specific external files directory. The trailing
            // slash lets callers append names directly.
            var workPath = Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath +
                           "/ausdbackupTemporary/.work/";
            return workPath;
        }

        internal static void CreateFolderIfNeeded(string path)
        {
            var file = new Java.IO.File(path);

            // Mkdirs also creates missing parent folders; its result is not checked.
            if (!file.Exists())
            {
                file.Mkdirs();
            }
        }
    }
}
