using Realms;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// What the last backup covered and how large it was.
    /// </summary>
    [Preserve(AllMembers = true)]
    class BackupInfoObject : RealmObject
    {
        [Preserve]
        internal long TargetLastUpdateDate { get; set; }

        [Preserve]
        internal double BackupSize { get; set; }

        [Preserve]
        internal bool NeedNotifyShouldReduceMailData { get; set; }

        public BackupInfoObject() { }

        internal BackupInfoData ToBackupInfoData()
        {
            return new BackupInfoData
            {
                TargetLastUpdateDate = TargetLastUpdateDate,
                BackupSize = BackupSize,
                NeedNotifyShouldReduceMailData = NeedNotifyShouldReduceMailData,
            };
        }
    }
}
