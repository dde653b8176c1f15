namespace BelriVo.Core.Logging
{
    /// <summary>
    /// プラットフォーム共通パフォーマンス計測
    /// </summary>
    public interface IPlatformPerformanceLogger
    {
        /// <summary>
        /// ログ
        /// </summary>
        /// <param name="message">メッセージ</param>
        void Log(string message);

        /// <summary>
        /// Logs with a tag so entries can be grouped.
        /// </summary>
        void Log(string tag, string message);
    }
}
