/*
 * Shows a single alert dialog with a message and an OK button. It is shown only when no dialog
 * with the same tag exists and the app is in the foreground.
 */
using Android.App;
using Android.OS;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.Droid
{
	public class DatabaseAlertMessageDialogFragment : DialogFragment
	{
		public const string ArgumentKeyMessage = "message";

		/// <summary>
		/// Returns true only if it shows a dialog. It returns false when a dialog is already shown
		/// or the app is in the background, and callers use that to decide whether to record the
		/// alert as shown.
		/// </summary>
		public static bool ShowMessageDialog(FragmentManager fragmentManager, string message)
		{
			DatabaseAlertMessageDialogFragment dialog = fragmentManager.FindFragmentByTag<DatabaseAlertMessageDialogFragment>(nameof(DatabaseAlertMessageDialogFragment));

			if (dialog != null)
			{
				return false;
			}

			if (!new BackgroundCommunicationRestriction().IsRunningForeground())
			{
				return false;
			}

			dialog = CreateDialog(message);

			dialog.Show(fragmentManager, nameof(DatabaseAlertMessageDialogFragment));

			return true;
		}

		internal static DatabaseAlertMessageDialogFragment CreateDialog(string message)
		{
			// The message travels in the fragment's arguments bundle, so OnCreateDialog can still
			// read it after the platform recreates the fragment.
			var bundle = new Bundle();
			bundle.PutString(ArgumentKeyMessage, message);

			var dialog = new DatabaseAlertMessageDialogFragment()
			{
				Arguments = bundle
			};
			return dialog;
		}

		[global::System.Security.SecuritySafeCritical]
		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			return new Android.App.AlertDialog.Builder(this.Activity)
					.SetMessage(Arguments.GetString(ArgumentKeyMessage))
					.SetNegativeButton(AppResources.OK, (sender, e) => { })
					.Create();
		}
	}
}
