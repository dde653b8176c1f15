/*
 * Sends screen views, custom events, non-fatal exceptions, log lines and custom keys to Firebase
 * Analytics and Crashlytics behind the shared analytics interface. Analytics events only go out
 * after InitializeAsync has run: until then the Analytics instance is null and each LogEvent call
 * is skipped. Crashlytics calls use its static instance and work at any time. Both collectors
 * start disabled in InitializeAsync, and only SetOptedIn switches them on or off.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using BelriVo.Core.Common.AnalyticsService.Interfaces;

namespace BelriVo.Core.Droid.AnalyticsService.FB
{
    public class FirebaseAnalyticsService : IAnalyticsService
    {
        private const string LogTag = nameof(FirebaseAnalyticsService);

        private const string EventNameScreenView = "screen_view";
        private const string EventNameGaEvent = "ga_event";
        private const string ParameterNameScreenName = "screen_name";
        private const string ParameterNameCategory = "category";
        private const string ParameterNameAction = "action";
        private const string ParameterNameLabel = "label";

        private Firebase.Analytics.FirebaseAnalytics? Analytics { get; set; }

        /// <summary>
        /// Full name of the concrete type, or an empty string when the runtime reports none.
        /// </summary>
        public string Name => GetType().FullName ?? "";

        public AnalyticsConfigurations Configurations { get; set; } = default!;

        public Task InitializeAsync()
        {
            // A second call throws rather than fetching the instance again, so one object is
            // initialized once.
            if (Analytics is not null)
            {
                throw new InvalidOperationException("This class is already initialized.");
            }

            Analytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(
                global::Android.App.Application.Context);
            // 解析用のデータも送信しない
            Analytics.SetAnalyticsCollectionEnabled(false);
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.SetCrashlyticsCollectionEnabled(false);

            return Task.CompletedTask;
        }

        public Task InitializeFormsAsync()
        {
            // Android は 何もしない
            return Task.CompletedTask;
        }

        public void SetOptedIn(bool optedIn)
        {
            // Before InitializeAsync the Analytics instance is null, so only the Crashlytics
            // switch changes and the analytics choice is not kept for later.
            Analytics?.SetAnalyticsCollectionEnabled(optedIn);
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.SetCrashlyticsCollectionEnabled(optedIn);
        }

        public void SendScreenView(string screenName)
        {
            // The name goes in the screen_name parameter of a screen_view event; for example
            // "Inbox" yields screen_view with screen_name set to Inbox.
            Bundle? bundle = new();
            bundle!.PutString(ParameterNameScreenName, screenName);
            Analytics?.LogEvent(EventNameScreenView, bundle);
        }

        public void SendEvent(string eventName, Dictionary<string, string>? parameters = null)
        {
            Bundle bundle = new();
            // A null or empty dictionary still logs the event with no parameters; otherwise each
            // pair becomes a string parameter under its own key.
            if (parameters is not null)
            {
                parameters.ForEach(keyValue =>
                {
                    (var key, var value) = keyValue;
                    bundle.PutString(key, value);
                });
            }
            Analytics?.LogEvent(eventName, bundle);
        }

        public void SendEvent(string category, string action, string? label = null)
        {
            Bundle bundle = new();
            bundle.PutString(ParameterNameCategory, category);
            bundle.PutString(ParameterNameAction, action);

            // Category and action are always put, but the label key is added only when a label is
            // given, so a null label leaves the key out instead of sending an empty value.
            if (label is not null)
            {
                bundle.PutString(ParameterNameLabel, label);
            }

            Analytics?.LogEvent(EventNameGaEvent, bundle);
        }

        public void SendException(Exception exception, bool isFatal)
        {
            // Java の ThreadDeath などを考えると隔離したほうがいい
            if (!isFatal)
            {
                var throwable = Java.Lang.Throwable.FromException(exception);
                Firebase.Crashlytics.FirebaseCrashlytics.Instance.RecordException(throwable);
            }
        }

        public void SendLog(string message)
        {
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.Log(message);
        }

        public void SetString(string key, string? value)
        {
            // Each Set method writes a Crashlytics custom key, and a later call with the same key
            // replaces the earlier value.
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.SetCustomKey(key, value);
        }

        public void SetDouble(string key, double value)
        {
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.SetCustomKey(key, value);
        }

        public void SetFloat(string key, float value)
        {
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.SetCustomKey(key, value);
        }

        public void SetLong(string key, long value)
        {
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.SetCustomKey(key, value);
        }

        public void SetInt(string key, int value)
        {
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.SetCustomKey(key, value);
        }

        public void SetBool(string key, bool value)
        {
            Firebase.Crashlytics.FirebaseCrashlytics.Instance.SetCustomKey(key, value);
        }
    }
}
