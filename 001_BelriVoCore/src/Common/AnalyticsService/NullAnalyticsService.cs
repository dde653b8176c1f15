/*
 * An IAnalyticsService whose members all do nothing, so calls through it have no effect. The two
 * initialisers still return a real Task.
 */
namespace BelriVo.Core.Common.AnalyticsService {
	using BelriVo.Core.Common.AnalyticsService.Interfaces;
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	/// <summary>
	/// Only Name, the initialisers, SetOptedIn and SendScreenView are virtual, so a subclass can
	/// replace just those. The send and set calls below cannot be overridden.
	/// </summary>
	public class NullAnalyticsService : IAnalyticsService
	{
		/// <summary>
		/// Uses the runtime type, so a subclass reports its own full name without overriding.
		/// </summary>
		public virtual string Name => GetType().FullName;

		/// <summary>
		/// Never assigned here, so it stays null until a caller sets it.
		/// </summary>
		public AnalyticsConfigurations Configurations { get; set; }

		public virtual Task InitializeAsync()
		{
			// Task.Run queues the empty lambda to the thread pool, so awaiting this still waits
			// for that work item to run.
			return Task.Run(() => {/* Do nothing */ });
		}

		public virtual Task InitializeFormsAsync()
		{
			return Task.Run(() => {/* Do nothing */ });
		}

		public virtual void SetOptedIn(bool optedIn)
		{
			// do nothing...
		}

		public virtual void SendScreenView(string screenName)
		{
			// do nothing...
		}

		public void SendEvent(string eventName, Dictionary<string, string> parameters = null)
		{
			// do nothing...
		}

		public void SendEvent(string category, string action, string label = null)
		{
			// do nothing...
		}

		public void SendException(Exception exception, bool isFatal = false)
		{
			// do nothing...
		}

		public void SendLog(string message)
		{
			// do nothing...
		}

		public void SetString(string key, string value)
		{
			// do nothing...
		}

		public void SetDouble(string key, double value)
		{
			// do nothing...
		}

		public void SetFloat(string key, float value)
		{
			// do nothing...
		}

		public void SetLong(string key, long value)
		{
			// do nothing...
		}

		public void SetInt(string key, int value)
		{
			// do nothing...
		}

		public void SetBool(string key, bool value)
		{
			// do nothing...
		}
	}
}
