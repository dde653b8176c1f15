/*
 * Names the package and class of a separate backup component, plus the intent action strings
 * exchanged with it. Every action string begins with that package name. Export, export size,
 * export last-modified and import each have both a request and a result action. Export and import
 * also each have a cancel action.
 */
namespace DRARINIX.GooglePlay.Backup
{
    public static class GooglePlayBackupConstants
    {
        public const string BACKUP_PACKAGE_NAME = "com.drarinix.android.elralio";
        public const string BACKUP_CLASS_NAME = "com.drarinix.android.elralio.Backup";

        public const string ACTION_EXPORT_RESULT = "com.drarinix.android.elralio.export_result";
        public const string ACTION_EXPORT_SIZE_RESULT = "com.drarinix.android.elralio.export_size_result";
        public const string ACTION_EXPORT_LAST_MODIFIED_RESULT = "com.drarinix.android.elralio.export_last_modified_result";
        public const string ACTION_IMPORT_RESULT = "com.drarinix.android.elralio.import_result";
        /// <summary>
        /// Grouped with the result actions; no request constant in this class pairs with it.
        /// </summary>
        public const string ACTION_GET_EXPORT_DIALOG_INFO = "com.drarinix.android.elralio.get_export_dialog_info";

        public const string ACTION_EXPORT_REQUEST = "com.drarinix.android.elralio.export_request";
        public const string ACTION_EXPORT_CANCEL = "com.drarinix.android.elralio.export_cancel";
        public const string ACTION_EXPORT_SIZE_REQUEST = "com.drarinix.android.elralio.export_size_request";
        public const string ACTION_EXPORT_LAST_MODIFIED_REQUEST = "com.drarinix.android.elralio.export_last_modified_request";
        public const string ACTION_IMPORT_REQUEST = "com.drarinix.android.elralio.import_request";
        public const string ACTION_IMPORT_CANCEL = "com.drarinix.android.elralio.import_cancel";
    }
}
