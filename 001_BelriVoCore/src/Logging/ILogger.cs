using System;

namespace BelriVo.Core.Logging
{
    /// <summary>
    /// ロガー
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Verbose
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void Verbose(string tag, string message, Exception e = null);

        /// <summary>
        /// Verbose
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void VerboseR(string tag, string message, Exception e = null);

        /// <summary>
        /// Debug
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void Debug(string tag, string message, Exception e = null);

        /// <summary>
        /// Debug
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void DebugR(string tag, string message, Exception e = null);

        /// <summary>
        /// Info
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void Info(string tag, string message, Exception e = null);

        /// <summary>
        /// Info
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void InfoR(string tag, string message, Exception e = null);

        /// <summary>
        /// Warn
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void Warn(string tag, string message, Exception e = null);

        /// <summary>
        /// Warn
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void WarnR(string tag, string message, Exception e = null);

        /// <summary>
        /// Error用のログ
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ</param>
        /// <param name="e">Exception</param>
        void Error(string tag, string message, Exception e = null);
    }
}
