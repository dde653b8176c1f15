/*
 * Shows one plain message with an OK button, at most one at a time per fragment manager, found by
 * its class-name tag. The message travels in the argument bundle so a recreated fragment shows the
 * same text.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core.UI.Resources;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// メッセージ表示ダイアログフラグメント
    /// </summary>
    public class MessageDialogFragment : DialogFragment, IDialogInterfaceOnClickListener
    {
        /// <summary>
        /// メッセージ引数キー
        /// </summary>
        public const string ArgumentKeyMessage = "message";

        /// <summary>
        /// メッセージダイアログを表示する
        /// </summary>
        /// <param name="fragmentManager">フラグメントマネージャ</param>
        /// <param name="message">表示メッセージ</param>
        public static void ShowMessageDialog(FragmentManager fragmentManager, string message)
        {
            var fragment = fragmentManager.FindFragmentByTag<MessageDialogFragment>(typeof(MessageDialogFragment).Name);
            if (fragment == null)
            {
                fragment = CreateDialog(message);
                fragment.Show(fragmentManager, typeof(MessageDialogFragment).Name);
            }
        }

        internal static MessageDialogFragment CreateDialog(string message)
        {
            var argument = new Bundle();
            argument.PutString(ArgumentKeyMessage, message);

            var fragment = new MessageDialogFragment();
            fragment.Arguments = argument;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The fragment itself serves as the button's click listener.
            return new AlertDialog.Builder(Activity)
                .SetMessage(Arguments.GetString(ArgumentKeyMessage))
                .SetPositiveButton(AppResources.OK, this)
                .Create();
        }

        /// <summary>
        /// Nothing extra happens on click; the AlertDialog dismisses itself when the button is
        /// pressed.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
        }
    }
}
