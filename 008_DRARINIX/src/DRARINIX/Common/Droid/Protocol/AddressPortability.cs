/*
 * Schedules and cancels a periodic polling worker under one unique WorkManager name and passes URL
 * settings straight through to the injected setting object. Scheduling again replaces the existing
 * job, so at most one polling job exists.
 */
using System;
using AndroidX.Work;
using DRARINIX.Common.Protocol.Imap4;
using DRARINIX.Settings;

namespace DRARINIX.Common.Droid.Protocol
{
	public class AddressPortability : IAddressPortability, IAddressPortabilitySetting
	{
		private const string LogTag = "AddressPortability";

		private const string WorkName = "DRARINIX.Common.Droid.Protocol.AddressPortability";

		/// <summary>
		/// Fifteen minutes in milliseconds, WorkManager's minimum period for periodic work.
		/// </summary>
		private const long MinInterval = 15 * 60 * 1000;

		private readonly IAddressPortabilitySetting _setting;

		public AddressPortability(IAddressPortabilitySetting setting)
		{
			_setting = setting;
		}

		/// <summary>
		/// Converts minutes to milliseconds and raises it to the minimum, e.g. 5 gives 300000,
		/// raised to 900000, while 30 gives 1800000 unchanged.
		/// </summary>
		internal static long CalcInterval(int minutes)
		{
			var interval = (long)(minutes * 1000 * 60);
			return Math.Max(interval, MinInterval);
		}

		/// <summary>
		/// Zero or a negative value throws ArgumentException and leaves any existing schedule
		/// untouched.
		/// </summary>
		public void SetPollingPeriod(int minutes)
		{
			if (minutes > 0)
			{
				var interval = CalcInterval(minutes);

				var workRequest = PeriodicWorkRequest.Builder.From<AddressPortabilityPollingWorker>(TimeSpan.FromMilliseconds(interval)).Build();
				// Replace cancels the job already registered under this name and starts the new
				// one with the new interval.
				WorkManager.Instance.EnqueueUniquePeriodicWork(WorkName, ExistingPeriodicWorkPolicy.Replace, workRequest);
			}
			else
			{
				throw new ArgumentException();
			}
		}

		public void ClearPolling()
		{
			// Cancels by the same unique name used for scheduling.
			WorkManager.Instance.CancelUniqueWork(WorkName);
		}

		public string RegistrationUrl
		{
			get => _setting.RegistrationUrl;
		}

		public string MyPageUrl
		{
			get => _setting.MyPageUrl;
		}

		public string ReProvUrl
		{
			get => _setting.ReProvUrl;
		}

		public void SetRegistrationUrl(string url)
		{
			_setting.SetRegistrationUrl(url);
		}

		public void SetMyPageUrl(string url)
		{
			_setting.SetMyPageUrl(url);
		}

		public void SetReProvUrl(string url)
		{
			_setting.SetReProvUrl(url);
		}
	}
}
