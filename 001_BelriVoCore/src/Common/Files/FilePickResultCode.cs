namespace BelriVo.Core.Common.Files
{
    /// <summary>
    /// Result of one picked file. Ok is zero, and every other value names why the file cannot be
    /// attached.
    /// </summary>
    public enum FilePickResultCode
    {
        /// <summary>
        /// 問題なし
        /// </summary>
        Ok = 0,

        /// <summary>
        /// 無効なファイル
        /// </summary>
        InvalidContent = 1,

        /// <summary>
        /// サイズオーバー
        /// </summary>
        SizeOver = 2,

        /// <summary>
        /// IOエラー
        /// </summary>
        IoError = 3,

        /// <summary>
        /// パーミッションエラー
        /// </summary>
        PermissionDenial = 4
    }
}
