using System;
using DRARINIX.InAppBackup;

namespace DRARINIX.Models
{
    /// <summary>
    /// Starts or cancels a backup to a chosen storage type and exposes its event subject for
    /// observers.
    /// </summary>
    public interface IDrarinixBackupPageModel : IDisposable
    {
        void StartBackup(BackupRestoreStorageType type);
        void Cancel();
        IBackupRestoreEventSubject EventSubject { get; }
    }
}
