using System.Collections.Generic;
using System.Linq;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android.BelriVo
{
	/// <summary>
	/// Shows the alerts that Forms pages ask for (Page.DisplayAlert) as Android dialogs, on the
	/// Forms activity that subscribed last. Closing the dialog without a button answers false.
	/// </summary>
	public static class PopupManager
	{
		private static readonly List<Activity> Activities = new List<Activity>();

		public static void Subscribe(Activity activity)
		{
			lock (Activities)
				Activities.Add(activity);
			MessagingCenter.Subscribe<Page, AlertArguments>(activity, Page.AlertSignalName, (sender, arguments) =>
			{
				lock (Activities)
					if (Activities.LastOrDefault() != activity)
						return;
				ShowAlert(activity, arguments);
			});
		}

		public static void Unsubscribe(Activity activity)
		{
			lock (Activities)
				Activities.Remove(activity);
			MessagingCenter.Unsubscribe<Page, AlertArguments>(activity, Page.AlertSignalName);
		}

		private static void ShowAlert(Activity activity, AlertArguments arguments)
		{
			var builder = new AlertDialog.Builder(activity)
				.SetTitle(arguments.Title)
				.SetMessage(arguments.Message);
			if (arguments.Accept != null)
				builder.SetPositiveButton(arguments.Accept, (sender, e) => arguments.SetResult(true));
			builder.SetNegativeButton(arguments.Cancel, (sender, e) => arguments.SetResult(false));
			var dialog = builder.Create();
			dialog.CancelEvent += (sender, e) => arguments.SetResult(false);
			dialog.Show();
		}
	}
}
