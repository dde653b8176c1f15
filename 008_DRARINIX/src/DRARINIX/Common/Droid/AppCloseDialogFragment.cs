/*
 * Shows a single message dialog whose dismissal closes the whole application. ShowMessageDialog
 * looks up an existing fragment by its class-name tag and returns early if one is present.
 * Otherwise it builds a new fragment with the message in its argument bundle, so a recreated
 * fragment shows the same text. Both OnDismiss and OnStop end in IApplicationCloser.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// アプリケーション終了ダイアログフラグメント
    /// </summary>
    public class AppCloseDialogFragment : DialogFragment
    {
        /// <summary>
        /// メッセージ引数キー
        /// </summary>
        public const string ArgumentKeyMessage = "message";

        /// <summary>
        /// アプリケーション終了ダイアログを表示する
        /// </summary>
        /// <param name="fragmentManager">フラグメントマネージャ</param>
        /// <param name="message">表示メッセージ</param>
        public static void ShowMessageDialog(FragmentManager fragmentManager, string message)
        {
            var fragment = FindDialogFragment(fragmentManager);
            if (fragment != null)
            {
                return;
            }

            fragment = CreateDialog(message);
            fragment.Show(fragmentManager, typeof(AppCloseDialogFragment).Name);
        }

        internal static AppCloseDialogFragment FindDialogFragment(FragmentManager fragmentManager)
        {
            return fragmentManager.FindFragmentByTag<AppCloseDialogFragment>(typeof(AppCloseDialogFragment).Name);
        }

        internal static AppCloseDialogFragment CreateDialog(string message)
        {
            var argument = new Bundle();
            argument.PutString(ArgumentKeyMessage, message);

            var fragment = new AppCloseDialogFragment();
            fragment.Arguments = argument;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The positive button's handler is empty, but pressing the button still dismisses the
            // dialog. That reaches OnDismiss and closes the app.
            var dialog = new AlertDialog.Builder(Activity)
                .SetMessage(Arguments.GetString(ArgumentKeyMessage))
                .SetPositiveButton(AppResources.CloseApp, (sender, e) => { })
                .Create();
            // Touches outside the dialog do not close it, so the user leaves through the button or
            // by leaving the screen.
            dialog.SetCanceledOnTouchOutside(false);
            return dialog;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            var container = DependencyManager.Instance.Container;
            // アプリケーションを終了する
            container.Resolve<IApplicationCloser>().CloseApplication(true);
        }

        public override void OnStop()
        {
            base.OnStop();
            // The fragment is looked up again through the manager instead of using this instance.
            // When it is found, OnDismiss is called directly, so stopping the screen also closes
            // the app.
            var dialogFragment = FindDialogFragment(FragmentManager);
            //画面外に行ったとき
            dialogFragment?.OnDismiss(dialogFragment.Dialog);
        }
    }
}
