/*
 * Tells the user a migration is in progress; its only button finishes the hosting activity. At
 * most one instance is shown per fragment manager, found by its class-name tag. A second call
 * while one is visible keeps the first message.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core.UI.Resources;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// 移送中メッセージ表示ダイアログフラグメント
    /// </summary>
    public class DuringMigrationAlertMessageDialogFragment : DialogFragment
    {
        /// <summary>
        /// メッセージ引数キー
        /// </summary>
        public const string ArgumentKeyMessage = "message";
        

        /// <summary>
        /// 移送中メッセージダイアログを表示する
        /// </summary>
        /// <param name="fragmentManager">フラグメントマネージャ</param>
        /// <param name="message">表示メッセージ</param>
        public static void ShowMessageDialog(FragmentManager fragmentManager, string message)
        {
            var fragment = fragmentManager.FindFragmentByTag<DuringMigrationAlertMessageDialogFragment>(typeof(DuringMigrationAlertMessageDialogFragment).Name);
            if (fragment == null)
            {
                fragment = CreateDialog(message);
                fragment.Show(fragmentManager, typeof(DuringMigrationAlertMessageDialogFragment).Name);
            }
        }

        internal static DuringMigrationAlertMessageDialogFragment CreateDialog(string message)
        {
            var argument = new Bundle();
            // The message is stored in the argument bundle so a recreated fragment shows the same
            // text.
            argument.PutString(ArgumentKeyMessage, message);

            var fragment = new DuringMigrationAlertMessageDialogFragment();
            fragment.Arguments = argument;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Not cancelable, so back presses and outside touches do not close it. OK is the only
            // way out, and it ends the activity.
            this.Cancelable = false;
            var dialog = new AlertDialog.Builder(this.Activity)
                .SetMessage(this.Arguments.GetString(ArgumentKeyMessage))
                .SetPositiveButton(AppResources.OK, (s, e) =>
                {
                    //アプリ終了
                    this.Activity.Finish();
                })
                .Create();

            return dialog;
        }
    }
}
