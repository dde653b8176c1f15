/*
 * Adapts a BackupInfoData record to IBackupInfo, reading each property from the record on access;
 * when the record is null, the numbers fall back to -1 and the flag to false.
 */
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    public class LocalBackupInfo : IBackupInfo
    {
        private BackupInfoData _backupInfoData { get; }

        public LocalBackupInfo(BackupInfoData data)
        {
            _backupInfoData = data;
        }

        public long TargetLastUpdateDate => _backupInfoData?.TargetLastUpdateDate ?? -1;

        public double BackupSize => _backupInfoData?.BackupSize ?? -1;

        public bool NeedNotifyShouldReduceMailData => _backupInfoData?.NeedNotifyShouldReduceMailData ?? false;

        /// <summary>
        /// Returns the wrapped record, even when it is null.
        /// </summary>
        public BackupInfoData ToBackupInfoData()
        {
            return _backupInfoData;
        }
    }
}
