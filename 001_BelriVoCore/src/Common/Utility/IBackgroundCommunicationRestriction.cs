namespace BelriVo.Core.Common.Utility
{
    /// <summary>
    /// Checks OS limits on background network use.
    /// </summary>
    public interface IBackgroundCommunicationRestriction
    {
        /// <summary>
        /// バッググラウンド通信の制限を確認する
        /// </summary>
        bool IsRestricted();

        /// <summary>
        /// Android 8 以上の場合、データ通信が制限がされているか確認する
        /// </summary>
        bool IsDataSaverEffective();

        /// <summary>
        /// Android 8 以上の場合、Foreground でデータ通信が制限がされているか確認する
        /// </summary>
        bool IsRunningForeground();

        /// <summary>
        /// 設定トップのバッテリー設定に遷移する
        /// </summary>
        void ShowSettings();
    }
}
