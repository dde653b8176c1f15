using System;

namespace BelriVo.Core.Logging
{
    /// <summary>
    /// ログ処理をダミー実装したクラス
    /// </summary>
    public class NullLogger : ILogger
    {
        /// <summary>
        /// Debug用処理
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        public void Debug(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }

        /// <summary>
        /// Debug用処理
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        /// <remarks>このメソッドはLogR宣言に対応したリリースにおいて動作します。</remarks>
        public void DebugR(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }

        /// <summary>
        /// Errorレベルのログ出力
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        public void Error(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }

        /// <summary>
        /// Infoレベルのログ出力
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        public void Info(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }

        /// <summary>
        /// Infoレベルのログ出力
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        /// <remarks>このメソッドはLogR宣言に対応したリリースにおいて動作します。</remarks>
        public void InfoR(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }

        /// <summary>
        /// Verboseレベルのログ出力
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        public void Verbose(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }

        /// <summary>
        /// Verboseレベルのログ出力
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        /// <remarks>このメソッドはLogR宣言に対応したリリースにおいて動作します。</remarks>
        public void VerboseR(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }

        /// <summary>
        /// Warnレベルのログ出力
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        public void Warn(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }

        /// <summary>
        /// Warnレベルのログ出力
        /// </summary>
        /// <param name="tag">ログ出力の際の文字列</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報。nullを指定することができる。</param>
        /// <remarks>このメソッドはLogR宣言に対応したリリースにおいて動作します。</remarks>
        public void WarnR(string tag, string message, Exception e = null)
        {
            // Do Nothing.
        }
    }
}
