// Stand-in for Microsoft.AppCenter.Crashes: not the real SDK; once started, an unhandled exception becomes
// an error report kept in memory and the log; it is "sent" (logged as sent, SentErrorReport raised) right
// away, or, when ShouldAwaitUserConfirmation answers true, after NotifyUserConfirmation(Send).
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public enum UserConfirmation
    {
        DontSend,
        Send,
    }

    public class ErrorReport
    {
        public string Id { get; internal set; }
        public DateTimeOffset AppErrorTime { get; internal set; }
        public string StackTrace { get; internal set; }
    }

    public class SentErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; internal set; }
    }

    public class Crashes
    {
        static bool _started;
        static readonly List<ErrorReport> Pending = new List<ErrorReport>();
        internal static readonly List<ErrorReport> Sent = new List<ErrorReport>();

        public static Func<bool> ShouldAwaitUserConfirmation { get; set; }

        public static event EventHandler<SentErrorReportEventArgs> SentErrorReport;

        internal static void Start()
        {
            if (_started)
                return;
            _started = true;
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Report(e.ExceptionObject as Exception);
        }

        internal static void Report(Exception exception)
        {
            var report = new ErrorReport
            {
                Id = Guid.NewGuid().ToString(),
                AppErrorTime = DateTimeOffset.Now,
                StackTrace = exception?.ToString(),
            };
            Console.WriteLine($"[AppCenter] Crash report {report.Id}: {report.StackTrace}");
            lock (Pending)
                Pending.Add(report);
            if (ShouldAwaitUserConfirmation?.Invoke() != true)
                NotifyUserConfirmation(UserConfirmation.Send);
        }

        public static void NotifyUserConfirmation(UserConfirmation confirmation)
        {
            List<ErrorReport> reports;
            lock (Pending)
            {
                reports = new List<ErrorReport>(Pending);
                Pending.Clear();
            }
            foreach (var report in reports)
            {
                if (confirmation == UserConfirmation.DontSend)
                {
                    Console.WriteLine($"[AppCenter] Crash report {report.Id} discarded");
                    continue;
                }
                lock (Sent)
                    Sent.Add(report);
                Console.WriteLine($"[AppCenter] Crash report {report.Id} sent (recorded only)");
                SentErrorReport?.Invoke(null, new SentErrorReportEventArgs { Report = report });
            }
        }
    }
}
