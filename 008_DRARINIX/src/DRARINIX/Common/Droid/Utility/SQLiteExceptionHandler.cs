/*
 * Reacts to an unhandled Java exception whose inner exception is a SQLite constraint exception. It
 * logs it, sends an event through MobileCenterManager, and deletes the WorkManager database file
 * from the no-backup files directory. Any other exception is ignored.
 */
using Android.App;
using Android.Database.Sqlite;
using AndroidX.Work;
using BelriVo.Core.Common;
using BelriVo.Core.Logging;
using BelriVo.Core.Utility;
using Java.Interop;
using System;
using System.IO;

namespace DRARINIX.Common.Droid.Utility
{
    public class SQLiteExceptionHandler : INativeExceptionHandler
    {
        private const string LogTag = "SQLiteExceptionHandler";

        public void HandleException(UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Java.Lang.Exception;

            // (2024/05/09 BugFix 6944) Request SQLで想定外のエラーが発生する為制御を追加
            if (exception?.InnerException is SQLiteConstraintException)
            {
                Logging.Error(LogTag, $"Delete sqlite database of WorkManager");
                // Mobile Center送信
                MobileCenterManager.SendEvent("WorkManager", $"Delete sqlite database.");
                // Deleting this file removes the work records WorkManager has stored.
                SQLiteDatabase.DeleteDatabase(new Java.IO.File(Application.Context.NoBackupFilesDir, "androidx.work.workdb"));
            }
        }
    }
}
