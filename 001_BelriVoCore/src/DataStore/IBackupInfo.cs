using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Backup state that decides whether to warn the user to reduce mail data.
    /// </summary>
    public interface IBackupInfo
    {
        /// <summary>
        /// バックアップする対象のデータの最終更新日
        /// </summary>
        long TargetLastUpdateDate { get; }

        /// <summary>
        /// バックアップファイルのサイズ
        /// </summary>
        double BackupSize { get; }

        /// <summary>
        /// 通知が必要か
        /// </summary>
        bool NeedNotifyShouldReduceMailData { get; }

        /// <summary>
        /// BackupInfoData用データを新規に作成する
        /// </summary>
        BackupInfoData ToBackupInfoData();
    }
}
