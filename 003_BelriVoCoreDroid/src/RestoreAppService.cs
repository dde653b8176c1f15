/*
 * Service that schedules itself to be started again through AlarmManager with ACTION_RESTORE ten
 * seconds after the user removes the app's task. It cannot be bound, and start commands get the
 * base handling.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace BelriVo.Core.Droid
	{
	public class RestoreAppService : Service
		{
		#region Constant

		private const string Tag = nameof(RestoreAppService);
		private const string ActionRestore = "ACTION_RESTORE";

		private const int RequestRestore = 1;
		private const int RestoreIntervalMsec = 10 * 1000;

		#endregion

		#region public override Method

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
			{
			return base.OnStartCommand(intent, flags, startId);
			}

		public override void OnTaskRemoved(Intent rootIntent)
			{
			RestartApp();

			base.OnTaskRemoved(rootIntent);
			}

		public override IBinder OnBind(Intent intent)
			{
			return null;
			}

		#endregion

		#region private Method

		private Intent GetRestoreServiceIntent()
			{
			return new Intent(this, GetType()).SetAction(ActionRestore);
			}

		private void RestartApp()
			{
			// OneShot lets the pending intent be used once, and Immutable keeps its contents
			// fixed. Request code 1 together with this intent identifies the pending intent.
			var restorePendingIntent = PendingIntent.GetService(
				ApplicationContext, RequestRestore, GetRestoreServiceIntent(), PendingIntentFlags.OneShot | PendingIntentFlags.Immutable);

			var alarm = (AlarmManager)GetSystemService(Context.AlarmService);
			// ElapsedRealtime counts from boot including sleep, and this alarm type does not wake
			// the device. Now plus 10 * 1000 ms fires 10 seconds later.
			alarm.Set(
				AlarmType.ElapsedRealtime,
				SystemClock.ElapsedRealtime() + RestoreIntervalMsec,
				restorePendingIntent);
			}

		#endregion
		}
	}
