using System;

namespace BelriVo.Core.Logging
{
    /// <summary>
    /// ロガーが解決できない場合に使用する、何も出力しないロガー
    /// </summary>
    public class PCLLoger : LoggerBase
    {
        /// <see cref="ILogger"/>
        public override void Debug(string tag, string message, Exception e = null)
        {
        }

        /// <see cref="ILogger"/>
        public override void DebugR(string tag, string message, Exception e = null)
        {
        }

        /// <see cref="ILogger"/>
        public override void Error(string tag, string message, Exception e = null)
        {
        }

        /// <see cref="ILogger"/>
        public override void Info(string tag, string message, Exception e = null)
        {
        }

        /// <see cref="ILogger"/>
        public override void InfoR(string tag, string message, Exception e = null)
        {
        }

        /// <see cref="ILogger"/>
        public override void Verbose(string tag, string message, Exception e = null)
        {
        }

        /// <see cref="ILogger"/>
        public override void VerboseR(string tag, string message, Exception e = null)
        {
        }

        /// <see cref="ILogger"/>
        public override void Warn(string tag, string message, Exception e = null)
        {
        }

        /// <see cref="ILogger"/>
        public override void WarnR(string tag, string message, Exception e = null)
        {
        }
    }
}
