/*
 * Shows a one-button alert with a given message, with at most one such dialog per fragment
 * manager. ShowMessageDialog looks up an existing dialog by its tag. It declines if one is found
 * or the app is not in the foreground. Otherwise it builds the fragment through CreateDialog,
 * which stores the message in the arguments bundle that OnCreateDialog reads back.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.UI.Resources;
using Object = Java.Lang.Object;

namespace BelriVo.Core.Droid
{
    public class MessageCountAlertDialogFragment : DialogFragment
    {
        public const string ArgumentKeyMessage = "message";

        public static bool ShowMessageDialog(FragmentManager fragmentManager, string message)
        {
            var fragment = fragmentManager.FindFragmentByTag<MessageCountAlertDialogFragment>(nameof(MessageCountAlertDialogFragment));
            if (fragment != null)
            {
                return false;
            }
            if (!new BackgroundCommunicationRestriction().IsRunningForeground())
            {
                return false;
            }
            fragment = CreateDialog(message);
            fragment.Show(fragmentManager, nameof(MessageCountAlertDialogFragment));
            return true;
        }

        internal static MessageCountAlertDialogFragment CreateDialog(string message)
        {
            var args = new Bundle();
            // The message goes into Arguments rather than a field so that it is still there when
            // the system recreates the fragment.
            args.PutString(ArgumentKeyMessage, message);

            var fragment = new MessageCountAlertDialogFragment();
            fragment.Arguments = args;

            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState) =>
            new AlertDialog.Builder(Activity)
                              .SetMessage(Arguments.GetString(ArgumentKeyMessage))
                              .SetNegativeButton(AppResources.OK, (sender, e) => { /* Do Nothing. */ })
                              .Create();
    }
}
