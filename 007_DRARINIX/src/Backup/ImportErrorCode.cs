namespace DRARINIX.Backup
{
    /// 入力エラーコード
    public enum ImportErrorCode
    {
        /// <summary>
        /// Values are explicit so the integer from ToInt stays stable; 0 is not used.
        /// </summary>
        Unknown = -1,
        // バックアップ元のネットワークがOFF
        NetworkDisable = 1,
        // バックアップ元よりスペックが低いため、容量不足
        SpaceOver = 2,
        // キャンセル
        Cancel = 3,
        // 容量不足
        LargeDataSize = 4,
        // データなし
        NoData = 5,
        // 外部エラー
        External = 6,
        // 不正なパス
        BadPath = 7,
        // アカウントが消えている
        NoAccount = 8,
    }
}
