/*
 * Wraps a Stopwatch for timing. Start, both Stop overloads and SetTask carry Conditional
 * attributes, so calls to them are dropped unless the calling build defines DEBUG or TESTING.
 * Dispose has no such attribute and always stops the watch, so a using block ends the timing.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace BelriVo.Core.Utility
{
    public class CustomStopwatch : IDisposable
    {
        readonly Stopwatch _sw = new Stopwatch();

        string _tag { get; }
        string _message { get; }

        public CustomStopwatch(string tag, string message)
        {
            _tag = tag;
            _message = message;
        }

        [Conditional("DEBUG"), Conditional("TESTING")]
        public void Start()
        {
            _sw.Start();
        }

        [Conditional("DEBUG"), Conditional("TESTING")]
        public void Stop()
        {
            _sw.Stop();
        }

        [Conditional("DEBUG"), Conditional("TESTING")]
        public void Stop(string message)
        {
            _sw.Stop();
        }

        public void Dispose()
        {
            _sw.Stop();
        }

        [Conditional("DEBUG"), Conditional("TESTING")]
        public void SetTask(Task task)
        {
            // Null-conditional, so a null task is accepted and nothing is attached to it.
            task?.ContinueWith(_ =>
            {
            });
        }
    }
}
