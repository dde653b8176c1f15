/*
 * Builds a VMessageImport from WorkManager job data, in the same way the export setup builds its
 * export. CreateSourceFromIntent fills an ImportSource with the caller, file paths, content URIs,
 * format and elapsed time. When IsTargetSdk29If is true, it also maps each URI to its own folder
 * under WorkingDirectory. CreateImportInstance wires in a progress notification carrying the
 * elapsed time, a network checker, the resolved path checker and observer, and an import operation
 * over a new AccountManager and data store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelriVo.Core;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.UI.Resources;
using DRARINIX.Backup;
using DRARINIX.Resources;
using DRARINIX.Utility;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Unity;
using AndroidXBackground = AndroidX.Work;
using Android.App;
using Application = Android.App.Application;
using static DRARINIX.Backup.ContentUriHelper;

namespace DRARINIX.Common.Droid
{
    internal class ImportServiceSetupOperation : IImportServiceSetupOperation
    {
        /// <summary>
        /// Computed once, when the type is first used. It builds the same path as
        /// ExportServiceSetupOperation.GetWorkPath.
        /// </summary>
        private static readonly string WorkingDirectory = Application.Context.GetExternalFilesDir(null).AbsolutePath + "/ausdbackupTemporary/.work/";
        
        private readonly IReader _uriReader;

        public ImportServiceSetupOperation(IReader uriReader)
        {
            _uriReader = uriReader;
        }

        public IVMessageImport CreateImportInstanceFromIntent(AndroidXBackground.Data data)
        {
            var source = CreateSourceFromIntent(data);
            return CreateImportInstance(source, data.GetString("KeyAction"), _uriReader);
        }

        private VMessageImport CreateImportInstance(ImportSource source, string action, IReader uriReader)
        {
            // 移送キャンセルダイアログ表示用のアクティビティパス
            string className = action == "com.drarinix.android.auemail.import_request"
                ? $"com.drarinix.android.auemail.{nameof(BackupRestoreCancelDialogActivity)}"
                : $"com.drarinix.android.aumail.{nameof(GooglePlayBackupRestoreCancelDialogActivity)}";
            // Same userInfo layout as the export setup, with type "import", so the cancel dialog
            // activity can tell the two apart.
            var userInfo = new Dictionary<string, object>
            {
                {"_CLASS_NAME_", className},
                //移送中ダイアログキャンセル表示を促すダイアログ表示のための処理
                {"type", "import"},
                {"InAppBackup", source.IsInAppBackup ? "BackupTypeInAppBackup" : null}
            };
            // The elapsed time read from the job data, 0 when absent, is handed to the
            // notification.
            var notification = new ProgressNotification(
                new NotificationContainerBuilder(NotificationType.AdHoc)
                    .Account(null)
                    .Priority(NotificationPriority.High).Title(DrarinixResources.RestoreProgressNotification)
                    .IsNotErasable(true).AutoCancel(false).UserInfo(userInfo).ElapsedTime(source.ElapsedTime));
            var fileManager = new ImportVMessageFileManager();
            var observer = DependencyManager.Instance.Container.Resolve<IVMessageObserver>();
            var operation =
                new VMessageImportOperationImp(new AccountManager(), new BelriVo.Core.DataStore.CommonDataStore());
            var pathChecker = DependencyManager.Instance.Container.Resolve<IVMessagePathChecker>();
            var import = new VMessageImport(source, observer, new DefaultNetworkChecker(), pathChecker,
                fileManager, operation, notification, uriReader);
            return import;
        }

        internal static ImportSource CreateSourceFromIntent(AndroidXBackground.Data data)
        {
            var source = new ImportSource();

            var packageName = data.GetString("calling_package");
            var className = data.GetString("calling_class");
            source.PackageName = packageName;
            source.ClassName = className;

            var path = GetPathFromIntent(data);
            source.Path = path;

            var datas = GetDatasFromIntent(data);
            source.Datas = datas;

            // Work folders are built only in this case; otherwise WorkPaths and WorkPathRoot stay
            // unset.
            if (source.IsTargetSdk29If)
            {
                var workPaths = GetWorkPathForUris(source.Datas);
                source.WorkPaths = workPaths;

                source.WorkPathRoot = WorkingDirectory;
            }

            var importFormat = GetImportFormatFromIntent(data);
            source.Format = importFormat;

            var elapsedTime = GetElapsedTimeFromIntent(data);
            source.ElapsedTime = elapsedTime;

            source.IsInAppBackup = data.GetBoolean("InAppBackup", false);
            return source;
        }

        private static IList<Uri> GetDatasFromIntent(AndroidXBackground.Data data)
        {
            // Each string is parsed as an Android URI and re-created as a System.Uri from its
            // text. Without a DataList, the result is null.
            var targetDatas = data.GetStringArray("DataList");

            if (targetDatas is not null)
            {
                return targetDatas.Select(x => Android.Net.Uri.Parse(x)).Select(aUri => new Uri(aUri.ToString()))
                    .ToList();
            }

            return null;
        }

        private static IList<string> GetPathFromIntent(AndroidXBackground.Data data)
        {
            var filePath = data.GetStringArray("PathList");
            return filePath;
        }

        private static ImportFormat GetImportFormatFromIntent(AndroidXBackground.Data data)
        {
            var format = data.GetString("format");
            // Comparison ignores case, so "zip" and "ZIP" both give Zip. Any other value,
            // including a missing one, gives Dat.
            if (string.Compare("zip", format, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return ImportFormat.Zip;
            }

            return ImportFormat.Dat;
        }

        private static Dictionary<Uri, IFolder> GetWorkPathForUris(IList<Uri> sourceDatas)
        {
            var workPath = WorkingDirectory;
            ExportServiceSetupOperation.CreateFolderIfNeeded(workPath);
            var fileSystem = FileSystemUtil.GetFileSystem();
            // Keyed by URI, so a duplicate URI overwrites its earlier entry.
            var workPaths = new Dictionary<Uri, IFolder>(sourceDatas.Count);

            foreach (var dataUris in sourceDatas)
            {
                // The URI's absolute path is appended to the work root and its directory is taken.
                // For example, /docs/mail.dat maps to a docs folder under the root. A resolved
                // folder outside the root throws before that URI's folder is created, though
                // folders for earlier URIs may already exist.
                var wPath = Path.GetDirectoryName(workPath + dataUris.AbsolutePath);
                if (!IsInsideDirectory(workPath, wPath))
                {
                    throw new InvalidOperationException("Work path is outside of the working directory.");
                }

                ExportServiceSetupOperation.CreateFolderIfNeeded(wPath);
                workPaths[dataUris] = fileSystem.GetFolderFromPath(wPath);
            }

            return workPaths;
        }

        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            // GetDirectoryName returns null for a root path, which counts as outside.
            if (path is null)
            {
                return false;
            }

            // Both paths are made absolute and given exactly one trailing separator before the
            // prefix test. This way a sibling such as ".work2" is not inside ".work", while the
            // root itself counts as inside.
            var root = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        private static double GetElapsedTimeFromIntent(AndroidXBackground.Data data)
        {
            // Defaults to 0.0 when the job data has no elapsed time.
            var elapsedTime = data.GetDouble("elapsed_time", 0.0);
            return elapsedTime;
        }
    }
}
