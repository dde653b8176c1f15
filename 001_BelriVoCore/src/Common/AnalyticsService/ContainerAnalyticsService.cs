/*
 * Wraps another IAnalyticsService and forwards every call, property read and property write to it
 * unchanged, so a subclass can override single virtual members to add behavior around the wrapped
 * tracker. No state is kept here beyond the wrapped instance, so the wrapper and the tracker
 * always report the same Name and Configurations.
 */
using System;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.AnalyticsService
{
    public class ContainerAnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Set once by the constructor and dereferenced by every member, so a null passed in fails
        /// on the first call rather than at construction.
        /// </summary>
        protected IAnalyticsService AnalyticsTracker { get; }

        public virtual string Name => AnalyticsTracker.Name;

        /// <summary>
        /// No copy is kept: reading returns the wrapped tracker's value, and setting replaces the
        /// wrapped tracker's configurations directly.
        /// </summary>
        public AnalyticsConfigurations Configurations
        {
            get => this.AnalyticsTracker.Configurations;
            set => this.AnalyticsTracker.Configurations = value;
        }

        public ContainerAnalyticsService(IAnalyticsService analyticsTracker)
        {
            AnalyticsTracker = analyticsTracker;
        }

        public virtual Task InitializeAsync()
        {
            return AnalyticsTracker.InitializeAsync();
        }

        public virtual Task InitializeFormsAsync()
        {
            return AnalyticsTracker.InitializeFormsAsync();
        }

        public virtual void SetOptedIn(bool optedIn)
        {
            AnalyticsTracker.SetOptedIn(optedIn);
        }

        public virtual void SendScreenView(string screenName)
        {
            AnalyticsTracker.SendScreenView(screenName);
        }

        /// <summary>
        /// Both SendEvent overloads pass optional arguments through as given, so a null parameters
        /// dictionary or label reaches the tracker as null.
        /// </summary>
        public virtual void SendEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            AnalyticsTracker.SendEvent(eventName, parameters);
        }

        public virtual void SendEvent(string category, string action, string label = null)
        {
            AnalyticsTracker.SendEvent(category, action, label);
        }

        public virtual void SendException(Exception exception, bool isFatal = false)
        {
            AnalyticsTracker.SendException(exception, isFatal);
        }

        public virtual void SendLog(string message)
        {
            AnalyticsTracker.SendLog(message);
        }

        public virtual void SetString(string key, string value)
        {
            AnalyticsTracker.SetString(key, value);
        }

        public virtual void SetDouble(string key, double value)
        {
            AnalyticsTracker.SetDouble(key, value);
        }

        public virtual void SetFloat(string key, float value)
        {
            AnalyticsTracker.SetFloat(key, value);
        }

        public virtual void SetLong(string key, long value)
        {
            AnalyticsTracker.SetLong(key, value);
        }

        public virtual void SetInt(string key, int value)
        {
            AnalyticsTracker.SetInt(key, value);
        }

        public virtual void SetBool(string key, bool value)
        {
            AnalyticsTracker.SetBool(key, value);
        }
    }
}
