using System.Collections.Generic;
using System.Linq;
using Android.App;
using Xamarin.Forms.Internals;
using BelriVoActionSheetArguments = Xamarin.Forms.Internals.BelriVo.ActionSheetArguments;
using ActionSheetPageExtension = Xamarin.Forms.Internals.BelriVo.ActionSheetPageExtension;

namespace Xamarin.Forms.Platform.Android.BelriVo
{
	/// <summary>
	/// Shows the alerts that Forms pages ask for (Page.DisplayAlert) as Android dialogs, and their
	/// action sheets (Forms' Page.DisplayActionSheet, answered with the chosen text, and the
	/// product's sheet, answered with the chosen button's tag) as Android list dialogs, on the Forms
	/// activity that subscribed last. Closing an alert without a button answers false; closing a
	/// sheet answers its cancel button.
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
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(activity, Page.ActionSheetSignalName, (sender, arguments) =>
			{
				lock (Activities)
					if (Activities.LastOrDefault() != activity)
						return;
				var buttons = arguments.Buttons?.ToArray() ?? new string[0];
				ShowActionSheet(activity, arguments.Title, arguments.SetResult,
					(arguments.Cancel, arguments.Cancel), (arguments.Destruction, arguments.Destruction),
					buttons.Select(b => (b, b)).ToArray());
			});
			MessagingCenter.Subscribe<Page, BelriVoActionSheetArguments>(activity, ActionSheetPageExtension.ActionSheetSignalName, (sender, arguments) =>
			{
				lock (Activities)
					if (Activities.LastOrDefault() != activity)
						return;
				var buttons = arguments.Buttons?.Where(b => b != null).ToArray() ?? new Xamarin.Forms.Internals.BelriVo.ActionSheetButtonArgument[0];
				ShowActionSheet(activity, arguments.Title, arguments.SetResult,
					(arguments.Cancel?.Text, arguments.Cancel?.Tag), (arguments.Destruction?.Text, arguments.Destruction?.Tag),
					buttons.Select(b => (b.Text, b.Tag)).ToArray());
			});
		}

		public static void Unsubscribe(Activity activity)
		{
			lock (Activities)
				Activities.Remove(activity);
			MessagingCenter.Unsubscribe<Page, AlertArguments>(activity, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(activity, Page.ActionSheetSignalName);
			MessagingCenter.Unsubscribe<Page, BelriVoActionSheetArguments>(activity, ActionSheetPageExtension.ActionSheetSignalName);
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

		/// <summary>
		/// The buttons are the list's rows; cancel is the negative button and destruction the
		/// positive one. Each is shown by its text and answered with its result.
		/// </summary>
		private static void ShowActionSheet(Activity activity, string title, System.Action<string> setResult,
			(string text, string result) cancel, (string text, string result) destruction, (string text, string result)[] buttons)
		{
			var builder = new AlertDialog.Builder(activity)
				.SetTitle(title)
				.SetItems(buttons.Select(b => b.text).ToArray(), (sender, e) => setResult(buttons[e.Which].result));
			if (cancel.text != null)
				builder.SetNegativeButton(cancel.text, (sender, e) => setResult(cancel.result));
			if (destruction.text != null)
				builder.SetPositiveButton(destruction.text, (sender, e) => setResult(destruction.result));
			var dialog = builder.Create();
			dialog.CancelEvent += (sender, e) => setResult(cancel.result);
			dialog.Show();
		}
	}
}
