/*
 * Adds tracing to an analytics tracker. Each overridden call first formats a one-line description
 * of its name and arguments, hands it to Log, then forwards to the wrapped tracker through the
 * base class. Log has an empty body here, so nothing is written unless a subclass overrides it.
 * Forwarding happens either way, always after the description is built.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.Common.AnalyticsService.Interfaces;

namespace BelriVo.Core.Common.AnalyticsService
{
    public class LoggableAnalyticsService : ContainerAnalyticsService
    {
        private const string LogTag = nameof(LoggableAnalyticsService);

        public LoggableAnalyticsService(IAnalyticsService tracker) : base(tracker)
        {
        }

        public override Task InitializeAsync()
        {

            Log("InitializeAsync()");
            return base.InitializeAsync();
        }

        public override Task InitializeFormsAsync()
        {
            Log("InitializeFormsAsync()");
            return base.InitializeFormsAsync();
        }

        public override void SetOptedIn(bool optedin)
        {
            Log("SetOptedIn() optedin=" + optedin);
            base.SetOptedIn(optedin);
        }

        public override void SendScreenView(string screenName)
        {
            Log("SendScreenView() name=" + screenName);
            base.SendScreenView(screenName);
        }


        public override void SendEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            // Joining a dictionary uses each KeyValuePair's text form, so {a:1, b:2} logs as
            // parameters=[[a, 1],[b, 2]]. A null dictionary is replaced by an empty one only for
            // the log line, giving parameters=[], while the tracker still receives null.
            Log("SendEvent() eventName=" + eventName + ", parameters=[" + string.Join(",", parameters ?? new Dictionary<string, string>()) + "]");
            base.SendEvent(eventName, parameters);
        }

        public override void SendEvent(string category, string action, string label = null)
        {
            Log("SendEvent() category=" + category + ", action=" + action + ", label=" + label);
            base.SendEvent(category, action, label);
        }

        public override void SendException(Exception exception, bool isFatal)
        {
            // The exception is interpolated through its ToString, so the line carries type,
            // message and stack trace. A null exception leaves nothing after exception=.
            Log($"SendException() exception={exception}, isFatal={isFatal}");
            base.SendException(exception, isFatal);
        }

        public override void SendLog(string message)
        {
            Log("SendLog() message=" + message);
            base.SendLog(message);
        }

        public override void SetString(string key, string value)
        {
            Log("SetString() key=" + key + ", value=" + value);
            base.SetString(key, value);
        }

        public override void SetDouble(string key, double value)
        {
            Log($"SetDouble() key={key}, value={value}");
            base.SetDouble(key, value);
        }

        public override void SetFloat(string key, float value)
        {
            Log($"SetFloat() key={key}, value={value}");
            base.SetFloat(key, value);
        }

        public override void SetLong(string key, long value)
        {
            Log($"SetLong() key={key}, value={value}");
            base.SetLong(key, value);
        }

        public override void SetInt(string key, int value)
        {
            Log($"SetInt() key={key}, value={value}");
            base.SetInt(key, value);
        }

        public override void SetBool(string key, bool value)
        {
            Log($"SetBool() key={key}, value={value}");
            base.SetBool(key, value);
        }

        /// <summary>
        /// Receives every formatted line before the call is forwarded. An override runs on the
        /// caller's thread ahead of the tracker call, so a slow override delays every analytics
        /// call.
        /// </summary>
        internal virtual void Log(string message)
        {
        }
    }
}
