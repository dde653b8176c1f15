namespace BelriVo.Core.Common.Files
{
    /// <summary>
    /// Kind of event raised once a file pick ends. Picked and Canceled are the only outcomes.
    /// </summary>
    public enum FilePickEventType
    {
        /// <summary>
        /// ファイル選択
        /// </summary>
        Picked = 0,

        /// <summary>
        /// キャンセル
        /// </summary>
        Canceled = 1
    }
}
