using Android.App;
using Android.Widget;
using BelriVo.Core.UI.Services;
using Plugin.CurrentActivity;
using Xamarin.Forms;

namespace BelriVo.Core.Droid.Services
{
	/// <summary>
	/// Shows the multi-line input dialog on the current activity. The accept command gets the
	/// text, cut to maxLength when one is given; the cancel command gets nothing.
	/// </summary>
	public class EditorAlertService_Android : IEditorAlertService
	{
		public void Show(string title, string message, EditorAlertAction accept, EditorAlertAction cancel, int? maxLength, string hintText)
		{
			var activity = CrossCurrentActivity.Current.Activity;
			if (activity == null)
				return;

			Device.BeginInvokeOnMainThread(() =>
			{
				var editor = new EditText(activity) { Text = message, Hint = hintText };
				editor.SetSingleLine(false);
				var builder = new AlertDialog.Builder(activity)
					.SetTitle(title)
					.SetView(editor);
				if (accept != null)
					builder.SetPositiveButton(accept.Title, (sender, e) =>
					{
						var text = editor.Text ?? "";
						if (maxLength.HasValue && text.Length > maxLength.Value)
							text = text.Substring(0, maxLength.Value);
						var result = new EditorAlertResult { ActionCode = accept.Code, ActionTitle = accept.Title, EntryValue = text };
						if (accept.Command?.CanExecute(result) == true)
							accept.Command.Execute(result);
					});
				if (cancel != null)
					builder.SetNegativeButton(cancel.Title, (sender, e) =>
					{
						if (cancel.Command?.CanExecute(null) == true)
							cancel.Command.Execute(null);
					});
				builder.Show();
			});
		}
	}
}
