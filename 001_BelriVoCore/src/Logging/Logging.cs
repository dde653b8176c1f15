using Unity;
using System;
using System.Diagnostics;
using BelriVo.Core.Dependency;
using Logger = BelriVo.Core.Logging.Logging;

namespace BelriVo.Core.Logging
{
    /// <summary>
    /// ロガー実装を行う静的クラス。
    /// </summary>
    public class Logging
    {
        #region プライベートメソッド
        private Logging()
        {
        }

        /// <summary>
        /// 設定されたロガーの実装を返却する。
        /// </summary>
        /// <returns>設定されたロガーの実装</returns>
        private static ILogger GetInstance()
        {
            // プライベートメソッドの実装において、直接ロガーを例外ハンドリングを行うと、
            // 無限ループが生じる可能性があるため、PCLLoggerを直接介さず初期化の例外を捕捉する
            try
            {
                // The logger is resolved again on every call, so a logger registered later
                // replaces the fallback without any reset.
                return DependencyManager.Instance.Container.Resolve<ILogger>();
            }
            catch (InvalidOperationException)
            {
                // 開発テスト専用、リリースビルド出力対象外
                return new PCLLoger();
            }
        }
        #endregion

        #region エラーログ
        /// <summary>
        /// Errorレベルのログ出力を行う。
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報</param>
        public static void Error(string tag, string message, Exception e = null)
        {
            // Error has no Conditional attribute, so it is compiled into all builds. The Warning,
            // Debug, Info and Verbose calls below are removed at the call site unless DEBUG or
            // TESTING is defined.
            Logger.GetInstance().Error(tag, message, e);
        }
        #region 警告ログ
        /// <summary>
        /// Warnレベルのログ出力を行う。
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報</param>
        [Conditional("DEBUG")]
        [Conditional("TESTING")]
        public static void Warning(string tag, string message, Exception e = null)
        {
            // Because of the Conditional attributes, arguments passed to this call are not even
            // evaluated in builds where it is removed.
            Logger.GetInstance().Warn(tag, message, e);
        }

        /// <summary>
        /// Warnレベルのログ出力を行う。
        /// この関数はリリースビルドでも動作する。
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報</param>
        /// <remarks>Warning関数と比較して性能低下に気を払う宣言。</remarks>
        public static void WarningR(string tag, string message, Exception e = null)
        {
            // The R variants are always compiled in, whatever symbols are defined.
            Logger.GetInstance().WarnR(tag, message, e);
        }
        #endregion

        #region デバックログ
        /// <summary>
        /// Debugレベルのログ出力を行う。
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">出力メッセージ</param>
        /// <param name="e">例外情報</param>
        [Conditional("DEBUG")]
        [Conditional("TESTING")]
        public static void Debug(string tag, string message, Exception e = null)
        {
            Logger.GetInstance().Debug(tag, message, e);
        }

        /// <summary>
        /// Debugレベルのログ出力を行う。
        /// この関数はリリースビルドでも動作する。
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報</param>
        /// <remarks>Debug関数と比較して性能低下に気を払う宣言。</remarks>
        public static void DebugR(string tag, string message, Exception e = null)
        {
            Logger.GetInstance().DebugR(tag, message, e);
        }
        #endregion

        #region 情報ログ
        /// <summary>
        /// Infoレベルのログ出力を行う
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">出力メッセージ</param>
        /// <param name="e">例外情報</param>
        [Conditional("DEBUG")]
        [Conditional("TESTING")]
        public static void Info(string tag, string message, Exception e = null)
        {
            Logger.GetInstance().Info(tag, message, e);
        }

        /// <summary>
        /// Infoレベルのログ出力を行う。
        /// この関数はリリースビルドでも動作する。
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報</param>
        /// <remarks>Info関数と比較して性能低下に気を払う宣言。</remarks>
        public static void InfoR(string tag, string message, Exception e = null)
        {
            Logger.GetInstance().InfoR(tag, message, e);
        }
        #endregion

        #region 冗長ログ
        /// <summary>
        /// Verboseレベルのログ出力を行う
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">出力メッセージ</param>
        /// <param name="e">例外情報</param>
        [Conditional("DEBUG")]
        [Conditional("TESTING")]
        public static void Verbose(string tag, string message, Exception e = null)
        {
            Logger.GetInstance().Verbose(tag, message, e);
        }

        /// <summary>
        /// Verboseレベルのログ出力を行う。
        /// この関数はリリースビルドでも動作する。
        /// </summary>
        /// <param name="tag">LogCat::TAG</param>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="e">例外情報</param>
        /// <remarks>Verbose関数と比較して性能低下に気を払う宣言。</remarks>
        public static void VerboseR(string tag, string message, Exception e = null)
        {
            Logger.GetInstance().VerboseR(tag, message, e);
        }
        #endregion
        #endregion
    }
}
