using System;
using Prism.Events;

namespace BelriVo.Core.Common.Settings
{
	/// <summary>
	/// The platform part of IIgnoringBatteryOptimizations is left to the subclass; the result of the
	/// settings screen is handed to the subscribers here.
	/// </summary>
	public abstract class IgnoringBatteryOptimizationsBase : IIgnoringBatteryOptimizations
	{
		private static readonly PubSubEvent<bool> Finished = new PubSubEvent<bool>();

		public abstract void ShowIgnoringBatteryOptimizations();

		public abstract void ShowIgnoringBatteryOptimizationsFromOutside();

		public abstract string GetIgnoringBatteryOptimizationsFromOutsideAlertTitle();

		public abstract string GetIgnoringBatteryOptimizationsFromOutsideAlertMessage();

		public abstract void ShowIgnoringBatteryOptimizationsNotification();

		public abstract string GetIgnoringBatteryOptimizationsNotificationTitle();

		public abstract string GetIgnoringBatteryOptimizationsNotificationMessage();

		public abstract bool IsIgnoringBatteryOptimizations();

		public SubscriptionToken Subscribe(Action<bool> action)
		{
			return Finished.Subscribe(action, ThreadOption.PublisherThread, true);
		}

		public void FinishActivity(bool result)
		{
			Finished.Publish(result);
		}
	}
}
