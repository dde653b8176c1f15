// Stand-in for Microsoft.AppCenter (AppCenter.Start): not the real SDK; starts the Analytics and Crashes
// stand-ins, which record events and crash reports in memory and the log and send nothing.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine($"[AppCenter] Start({string.Join(", ", services.Select(s => s.Name))})");
            foreach (var service in services)
            {
                if (service == typeof(Analytics.Analytics))
                    Analytics.Analytics.Started = true;
                else if (service == typeof(Crashes.Crashes))
                    Crashes.Crashes.Start();
            }
        }
    }
}
