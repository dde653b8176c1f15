using System;
using DRARINIX.InAppBackup;

namespace DRARINIX.Models
{
    /// <summary>
    /// Starts or cancels a restore from a storage type and exposes the event subject that reports
    /// it.
    /// </summary>
    public interface IDrarinixRestorePageModel : IDisposable
    {
        void StartRestore(BackupRestoreStorageType type);

        IBackupRestoreEventSubject EventSubject { get; }

        void Cancel();
    }
}
