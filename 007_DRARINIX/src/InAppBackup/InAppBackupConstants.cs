/*
 * Names the working and folder directories and the operation-type strings for in-app backup, along
 * with the AES IV and key strings.
 */
namespace DRARINIX.InAppBackup
{
    public static class InAppBackupConstants
    {
        public const string AesIV = "YOUR_AES_IV_HERE";
        public const string AesKey = "AES_KEY_PLACEHLD";

        public const string WorkingDirectory = "backup";
        public const string AppRootFolder = "elralio";
        public const string BackupFolder = "Backup";
        /// <summary>
        /// Drive's API accepts "root" as the identifier of a user's top-level folder.
        /// </summary>
        public const string GoogleDriveRootFolder = "root";
        public const string SdDownloadFolder = "Download";

        public const string OperationTypeBackup = "backup";
        public const string OperationTypeRestore = "restore";
    }
}
