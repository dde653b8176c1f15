/*
 * Decides whether Android Data Saver is blocking this app's background network use, and opens the
 * per-app setting that lifts it. IsRestricted combines the API level check, the
 * restrict-background status, whether the active network is metered and whether a process of this
 * package runs in the foreground.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using BelriVo.Core.Common.Utility;
using Plugin.CurrentActivity;

namespace BelriVo.Core.Droid
{
	public class BackgroundCommunicationRestriction_Android : IBackgroundCommunicationRestriction
	{
		private readonly ConnectivityManager _connectivityManager;
		private Context _context { get; }

		public BackgroundCommunicationRestriction_Android(Context context)
		{
			_context = context;
			_connectivityManager = (ConnectivityManager)_context.GetSystemService(Context.ConnectivityService);
		}

		public bool IsRestricted()
		{
			// Data Saver exists only from Android 7.0 (BuildVersionCodes.N); older versions never
			// count as restricted.
			if (!PlatformSupportDataSaver())
			{
				return false;
			}

			var dataSaverEnabledAndNetworkIsMetered =
				IsDataSaverEffective() && _connectivityManager.IsActiveNetworkMetered;

			return dataSaverEnabledAndNetworkIsMetered && !IsRunningForeground();
		}

		public bool IsDataSaverEffective()
		{
			if (!PlatformSupportDataSaver())
			{
				return false;
			}

			var restrictionStatus = _connectivityManager.RestrictBackgroundStatus;

			// Whitelisted and Disabled both give false; only Enabled means background data is
			// blocked for this app.
			return restrictionStatus == RestrictBackgroundStatus.Enabled;
		}

		private static bool PlatformSupportDataSaver()
		{
			return Build.VERSION.SdkInt >= BuildVersionCodes.N;
		}

		public bool IsRunningForeground()
		{
			ActivityManager activityManager = (ActivityManager)Application.Context.GetSystemService(Context.ActivityService);
			IList<ActivityManager.RunningAppProcessInfo> processInfos = activityManager?.RunningAppProcesses;

			if (processInfos == null)
			{
				return false;
			}

			foreach (var processInfo in processInfos)
			{
				// Only a process whose name equals the package name counts, and only at Foreground
				// or ForegroundService importance.
				if ((processInfo.ProcessName?.Equals(_context.PackageName) ?? false) &&
					(processInfo.Importance == Importance.Foreground || processInfo.Importance == Importance.ForegroundService))
				{
					return true;
				}
			}

			return false;
		}

		public void ShowSettings()
		{
			// The package: URI points the settings screen at this app; the current activity starts
			// it.
			var settingsIntent = new Intent(Android.Provider.Settings.ActionIgnoreBackgroundDataRestrictionsSettings,
				Android.Net.Uri.Parse("package:" + _context.PackageName));
			CrossCurrentActivity.Current.Activity.StartActivity(settingsIntent);
		}
	}
}
