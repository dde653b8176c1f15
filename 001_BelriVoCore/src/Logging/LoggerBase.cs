/*
 * Abstract base for loggers that leaves every ILogger level, in both its plain and R forms, to the
 * subclass. It also offers the static helper ConcatException, which subclasses can use to append
 * exception details to a message.
 */
using System;

namespace BelriVo.Core.Logging
{
    /// <summary>
    /// ロガー実装の基底クラス
    /// </summary>
    public abstract class LoggerBase : ILogger
    {
        #region インターフェースの実装
        /// <see cref="ILogger"/>
        public abstract void Debug(string tag, string message, Exception e = null);
        /// <see cref="ILogger"/>
        public abstract void DebugR(string tag, string message, Exception e = null);
        /// <see cref="ILogger"/>
        public abstract void Error(string tag, string message, Exception e = null);
        /// <see cref="ILogger"/>
        public abstract void Info(string tag, string message, Exception e = null);
        /// <see cref="ILogger"/>
        public abstract void InfoR(string tag, string message, Exception e = null);
        /// <see cref="ILogger"/>
        public abstract void Verbose(string tag, string message, Exception e = null);
        /// <see cref="ILogger"/>
        public abstract void VerboseR(string tag, string message, Exception e = null);
        /// <see cref="ILogger"/>
        public abstract void Warn(string tag, string message, Exception e = null);
        /// <see cref="ILogger"/>
        public abstract void WarnR(string tag, string message, Exception e = null);

        /// <summary>
        /// メッセージと例外情報を連結した文字列を返却する。
        /// </summary>
        /// <param name="message">連結元のメッセージ</param>
        /// <param name="e">連結する例外情報</param>
        /// <returns></returns>
        protected static string ConcatException(string message, Exception e)
        {
            // With no exception, the message is returned unchanged.
            if (e == null)
            {
                return message;
            }

            // String concatenation uses the exception's ToString, so the type, message and stack
            // trace follow on a new line.
            return message + "\n" + e;
        }
        #endregion
    }
}
