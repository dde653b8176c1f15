/*
 * Holds one process-wide IPlatformPerformanceLogger that callers set through SetInstance. Every
 * Log and LogR call forwards to it. The Log overloads are removed from call sites unless DEBUG or
 * TESTING is defined, while LogR always runs. Before any instance is set, or after null is set,
 * all calls do nothing.
 */
using System.Diagnostics;

namespace BelriVo.Core.Logging
{
    /// <summary>
    /// ログ関連クラスの静的クラス。
    /// ユニティなどでDIに出来ない場合に使う。
    /// </summary>
    public static class PerformanceLogger
    {
        /// <summary>
        /// This lock guards reads and writes of _instance across threads.
        /// </summary>
        private static readonly object LockObject = new object();
        private static IPlatformPerformanceLogger _instance;
        /// <summary>
        /// 使用するログ実装を設定する
        /// </summary>
        /// <param name="instance">ログ実装</param>
        public static void SetInstance(IPlatformPerformanceLogger instance)
        {
            lock (LockObject)
            {
                _instance = instance;
            }
        }

        /// <summary>
        /// 設定されたログ実装を返却する
        /// </summary>
        /// <returns>設定されたログ実装</returns>
        private static IPlatformPerformanceLogger GetInstance()
        {
            lock (LockObject)
            {
                // The lock is released before the caller uses the returned logger, so the Log call
                // itself runs outside the lock.
                return _instance;
            }
        }

        /// <summary>ログ出力メソッド
        /// メッセージを記録する
        /// </summary>
        /// <param name="message">メッセージ文字列</param>
        [Conditional("DEBUG")]
        [Conditional("TESTING")]
        public static void Log(string message)
        {
            // The null-conditional call makes logging a no-op when no instance has been set.
            GetInstance()?.Log(message);
        }
        /// <summary>ログ出力メソッド
        /// メッセージを記録する
        /// </summary>
        /// <param name="message">メッセージ文字列</param>
        public static void LogR(string message)
        {
            // Does the same as Log, but it is not conditional, so it stays in release builds.
            GetInstance()?.Log(message);
        }

        /// <summary>ログ出力メソッド
        /// メッセージを記録する
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ文字列</param>
        [Conditional("DEBUG")]
        [Conditional("TESTING")]
        public static void Log(string tag, string message)
        {
            GetInstance()?.Log(tag, message);
        }

        /// <summary>ログ出力メソッド
        /// メッセージを記録する
        /// </summary>
        /// <param name="tag">タグ</param>
        /// <param name="message">メッセージ文字列</param>
        public static void LogR(string tag, string message)
        {
            GetInstance()?.Log(tag, message);
        }

    }
}
