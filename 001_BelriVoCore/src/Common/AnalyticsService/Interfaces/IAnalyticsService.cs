/*
 * Contract for an analytics back end: a Name, settable Configurations, two async initialisers and
 * an opt-in switch. It also has void calls that report screen views, events, exceptions, logs and
 * typed key-value properties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.AnalyticsService.Interfaces {
	public interface IAnalyticsService
	{
		string Name { get; }
		AnalyticsConfigurations Configurations { get; set; }

		// Functions

		Task InitializeAsync();
		Task InitializeFormsAsync();
		void SetOptedIn(bool optedIn);
		void SendScreenView(string screenName);

		/// <summary>
		/// There are two event shapes: a name with an optional string map, or a category and an
		/// action with an optional label.
		/// </summary>
		void SendEvent(string eventName, Dictionary<string, string> parameters = null);
		void SendEvent(string category, string action, string label = null);

		void SendException(Exception exception, bool isFatal = false);
		void SendLog(string message);

		// Properties

		void SetString(string key, string value);
		void SetDouble(string key, double value);
		void SetFloat(string key, float value);
		void SetLong(string key, long value);
		void SetInt(string key, int value);
		void SetBool(string key, bool value);

	}
}
