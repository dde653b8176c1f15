/*
 * A singleton that shows a non-cancelable progress dialog while BaseRealmFactory reports a
 * migration. It follows activity resume and pause so the dialog moves to whichever activity is in
 * front.
 */
using System;
using Android.App;
using BelriVo.Core.UI.Resources;
using Android.Runtime;
using Xamarin.Forms;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Droid
{
	public class MigrationProgressAlertSender
	{
		public static MigrationProgressAlertSender Instance { get; } = new MigrationProgressAlertSender();

		internal Activity _activity;

		internal Dialog _dialog;

		internal bool _isMigrationInProgress;

		/// <summary>
		/// Counts nested start messages. The sequence true, true, false keeps the dialog up, and
		/// only the second false hides it.
		/// </summary>
		internal int _latch;

		[global::System.Security.SecuritySafeCritical]
		public void Subscribe()
		{
			MessagingCenter.Subscribe<BaseRealmFactory, bool>(this, typeof(BaseRealmFactory).FullName, (sender, isProgress) =>
			{
				if (!isProgress)
				{
					if (--_latch == 0)
					{
						_isMigrationInProgress = false;
						HideProgressDialog();
					}
				}
				else
				{
					if (_latch++ == 0)
					{
						_isMigrationInProgress = true;
						ShowProgressDialog();
					}
				}
			});
		}

		public void NotifyActivityResumed(Activity activity)
		{
			_activity = activity;
			if (_isMigrationInProgress)
			{
				// Shows the dialog again on the newly resumed activity, because pausing dismissed
				// it.
				ShowProgressDialog();
			}
		}

		public void NotifyActivityPaused()
		{
			HideProgressDialog();
			_activity = null;
		}

		internal void ShowProgressDialog()
		{
			_activity?.RunOnUiThread(
				() =>
				{
					// Checked again on the UI thread, because a pause may have cleared the
					// activity, or it may be finishing, before this runs.
					if (_activity is null || _activity.IsFinishing)
					{
						return;
					}

					_dialog = CreateDialog(_activity);
					_dialog.Show();
				});
		}

		internal void HideProgressDialog()
		{
			_activity?.RunOnUiThread(() =>
			{
				_dialog?.Dismiss();
				_dialog = null;
			});
		}

		[global::System.Security.SecuritySafeCritical]
		internal Dialog CreateDialog(Activity activity)
		{
			var dialog = new ProgressDialog(activity);
			dialog.SetMessage(AppResources.Optimizing);
			dialog.SetCanceledOnTouchOutside(false);
			dialog.SetCancelable(false);
			return dialog;
		}
	}
}
