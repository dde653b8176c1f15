// Stand-in for Microsoft.AppCenter.Analytics: not the real SDK; events tracked after AppCenter.Start are
// recorded in memory and written to the log, never sent.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        internal static bool Started;
        internal static readonly List<(string Name, IDictionary<string, string> Properties)> Events =
            new List<(string, IDictionary<string, string>)>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!Started)
            {
                Console.WriteLine($"[AppCenter] Analytics not started, event dropped: {name}");
                return;
            }
            lock (Events)
                Events.Add((name, properties == null ? null : new Dictionary<string, string>(properties)));
            var props = properties == null ? "" : " " + string.Join(", ", properties);
            Console.WriteLine($"[AppCenter] TrackEvent {name}{props}");
        }
    }
}
