using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using BelriVo.Core.UI.Services;
using Xamarin.Forms;
using ActionCode = BelriVo.Core.UI.Services.EntryAlertArguments.ActionCode;
using ActionResult = BelriVo.Core.UI.Services.EntryAlertArguments.ActionResult;

namespace BelriVo.Core.Droid.Services
{
	/// <summary>
	/// Shows the one-line input dialog on the Forms activity that subscribed last. Closing the
	/// dialog without a button answers Negative with the text as it is.
	/// </summary>
	public class EntryAlertService : IEntryAlertService
	{
		private static readonly List<Activity> Activities = new List<Activity>();

		public static void Subscribe(Activity activity)
		{
			lock (Activities)
				Activities.Add(activity);
		}

		public static void Unsubscribe(Activity activity)
		{
			lock (Activities)
				Activities.Remove(activity);
		}

		public Task<ActionResult> DisplayAsync(Page page, EntryAlertArguments arguments)
		{
			Activity activity;
			lock (Activities)
				activity = Activities.LastOrDefault();
			if (activity == null)
			{
				arguments.Result.TrySetResult(new ActionResult(arguments.Body, ActionCode.Negative));
				return arguments.Result.Task;
			}

			Device.BeginInvokeOnMainThread(() =>
			{
				var entry = new EditText(activity) { Text = arguments.Body, Hint = arguments.Placeholder };
				entry.SetSingleLine(true);
				var builder = new AlertDialog.Builder(activity)
					.SetTitle(arguments.Title)
					.SetView(entry);
				foreach (var action in arguments.Actions ?? new EntryAlertArguments.ActionInfo[0])
				{
					var code = action.ActionCode;
					System.EventHandler<Android.Content.DialogClickEventArgs> handler =
						(sender, e) => arguments.Result.TrySetResult(new ActionResult(entry.Text, code));
					switch (code)
					{
						case ActionCode.Positive:
							builder.SetPositiveButton(action.Label, handler);
							break;
						case ActionCode.Negative:
							builder.SetNegativeButton(action.Label, handler);
							break;
						case ActionCode.Neutral:
							builder.SetNeutralButton(action.Label, handler);
							break;
					}
				}
				var dialog = builder.Create();
				dialog.CancelEvent += (sender, e) => arguments.Result.TrySetResult(new ActionResult(entry.Text, ActionCode.Negative));
				dialog.Show();
			});
			return arguments.Result.Task;
		}
	}
}
