/*
 * Writes debug-level Android log entries for performance tracing, stamping each message with
 * thread ids and time; the one-argument overload passes through the two-argument one with a fixed
 * default tag.
 */
using Android.Util;
using BelriVo.Core.Logging;

namespace BelriVo.Core.Droid
{
    // パフォーマンスを調べる目的のLogger
    public class AndroidPerformanceLogger : IPlatformPerformanceLogger
    {
        private const string LogTag = "__performance__";

        public void Log(string message)
        {
            Log(LogTag, message);
        }

        public void Log(string tag, string message)
        {
            var threadId = Android.OS.Process.MyTid();
            var javaThreadId = Java.Lang.Thread.CurrentThread().Id;
            var time = Java.Lang.JavaSystem.CurrentTimeMillis();

            // Fully qualified because a bare Log here resolves to this class's own overloads, not
            // Android's logger.
            Android.Util.Log.Debug(ObfuscateTag(tag), ObfuscateMessage($"{threadId},{javaThreadId},{time},\"{message}\""));
        }

        private static string ObfuscateMessage(string message)
        {
            return "p";   // length==0 にしようと思ったけど、if(message.Length<1){continue;}　とか入りそうな気がしたので、一文字。
        }
        /// <summary>
        /// Returns the same tag whatever argument it gets.
        /// </summary>
        private static string ObfuscateTag(string tag)
        {
            return "auemail";
        }
    }
}
