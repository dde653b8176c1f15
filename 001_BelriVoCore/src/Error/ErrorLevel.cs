namespace BelriVo.Core.Error
{
    /// <summary>
    /// エラーのレベル
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>
        /// 0 means no error occurred.
        /// </summary>
        NOT_ERROR=0, // 正常終了
        /// <summary>
        /// The operation can go on.
        /// </summary>
        WARN=1, // 警告
        /// <summary>
        /// The operation cannot go on.
        /// </summary>
        FATAL=2, // 致命的
        Error = FATAL,
    }
}
