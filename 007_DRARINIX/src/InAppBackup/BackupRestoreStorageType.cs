/*
 * SdCard is 0 and GoogleDrive 1; Android is an alias for SdCard, so both compare equal.
 */
namespace DRARINIX.InAppBackup
{
    public enum BackupRestoreStorageType
    {
        SdCard, GoogleDrive, Android = SdCard
    }
}
