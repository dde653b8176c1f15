/*
 * Starts App Center crash and analytics reporting and sends analytics events. Events wait in a
 * static queue shared by all instances and are sent only once Start has run and the device reports
 * the user as unlocked; each Start and each SendEvent tries to flush it. Crash reports wait for
 * user confirmation, which is answered from the stored analytics consent. The symbol defined here
 * keeps calls to the Conditional methods below compiled in.
 */
#define ENABLE_MOBILE_CENTER

using System;
using System.Collections.Generic;
using System.Diagnostics;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.Utility;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Unity;

namespace BelriVo.Core.Common
{
    public class MobileCenterManager
    {
        #region Constants
        private const string LOG_TAG = nameof(MobileCenterManager);
        #endregion

        #region Static fields
        /// <summary>
        /// Pending events as name and properties pairs; this list also serves as the lock guarding
        /// sStarted.
        /// </summary>
        private static readonly IList<(string, Dictionary<string, string>)> sQueue = new List<(string, Dictionary<string, string>)>();
        private static bool sStarted;
        #endregion

        #region Constructors
        public MobileCenterManager()
        {
        }
        #endregion

        #region Methods
        public void Start(string appSecret)
        {
            Logging.Logging.DebugR(LOG_TAG, nameof(Start) + "()");
            StartInternal(appSecret);
        }

        /// <summary>
        /// Calls to a Conditional method are dropped at compile time when ENABLE_MOBILE_CENTER is
        /// not defined where the call is made.
        /// </summary>
        [Conditional("ENABLE_MOBILE_CENTER")]
        private void StartInternal(string appSecret)
        {
            AppCenter.Start(appSecret, typeof(Crashes), typeof(Analytics));
            // Returning true makes the SDK hold crash reports; the consent lookup then runs on a
            // pool thread and answers Send only when the status is AGREED.
            Crashes.ShouldAwaitUserConfirmation = () =>
            {
                System.Threading.Tasks.Task.Run(async () => Crashes.NotifyUserConfirmation(await IsAgreeAnalyticsAsync(new AgreementVersionCodeManager())));

                return true;
            };
            Crashes.SentErrorReport += (sender, e) =>
            {
                // nop
            };
            // Set under the queue lock so a concurrent SendEvent either sees it and flushes, or
            // queues its event before the flush below.
            lock (sQueue)
            {
                sStarted = true;
            }

            // Sends events queued before Start, if the user is already unlocked.
            FlushEvent();
        }

        private static void FlushEvent()
        {
            var deviceInformation = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();


            lock (sQueue)
            {
                // If either condition fails, events stay queued until a later Start or SendEvent
                // retries the flush.
                if (sStarted && deviceInformation.IsUserUnlocked())
                {
                    foreach (var item in sQueue)
                    {
                        Analytics.TrackEvent(item.Item1, item.Item2);
                    }

                    sQueue.Clear();
                }
            }
        }

        internal async System.Threading.Tasks.Task<UserConfirmation> IsAgreeAnalyticsAsync(AgreementVersionCodeManager manager)
        {
            var analyticsConsentStatus = await manager.GetAnalyticsConsentStatusAsync();
            // Any status other than AGREED gives DontSend.
            if (AgreementVersionCodeManager.AnalyticsConsentStatus.AGREED.Equals(analyticsConsentStatus))
            {
                return UserConfirmation.Send;
            }

            return UserConfirmation.DontSend;
        }

        public static void GenerateTestCrash()
        {
            Logging.Logging.Error(LOG_TAG, "Generate Test Crash.");
            GenerateTestCrashInternal();
        }

        [Conditional("ENABLE_MOBILE_CENTER")]
        private static void GenerateTestCrashInternal()
        {
        }

        public static void SendEvent(string tag, string message)
        {
            SendEventInternal(tag, message);
        }

        [Conditional("ENABLE_MOBILE_CENTER")]
        private static void SendEventInternal(string tag, string message)
        {
            // Example: tag "Sync" and message "done" give the event name "Sync: done"; the only
            // property is Info, holding the device model and version name.
            var eventName = tag + ": " + message;
            var deviceInformation = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            lock (sQueue)
            {
                sQueue.Add((eventName, new Dictionary<string, string>()
                {
                    { "Info", deviceInformation.GetModelAndVersionName() },
                    
                }));
            }

            FlushEvent();
        }
        #endregion
    }
}
