/*
 * Shows a paged release-note dialog once per app version after an update. ShowReleaseNoteDialog
 * compares the first-launch flag, the default-version check and a version code stored in shared
 * preferences, then either just records the current version or shows the pages.
 * ShowMultiplePageDialog creates one fragment per page from ReleaseNoteDialogSettings, awaits the
 * button choice from that fragment's TaskCompletionSource, and replaces it with the previous or
 * next page until Close is chosen. Each fragment picks its buttons from first and last page flags
 * read from its arguments bundle.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using BelriVo.Core.Resources;
using DRARINIX.Resources;
using BelriVo.Core.DataStore;
using Unity;
using BelriVo.Core.Dependency;
using BelriVo.Core.Common.Utility;
using ResourcesCore = BelriVo.Core.UI.Resources;

namespace DRARINIX.Common.Droid.ReleaseNote
{
    public class ReleaseNoteDialogFragment : DialogFragment
    {
        /// <summary>
        /// Each fragment completes this source at most once, because TrySetResult ignores later
        /// clicks; moving to another page therefore needs a new fragment.
        /// </summary>
        private readonly TaskCompletionSource<Choice> _tcs = new TaskCompletionSource<Choice>();
        const string PrefName = "ReleaseNoteDialog";
        const string DisplayedVersionCode = "DisplayedVersionCode";

        /// <summary>
        /// A stored code at or above this value counts as already shown. The read default of 1 is
        /// below it, so a key that was never written means the notes have not been shown.
        /// </summary>
        const int DisplayOverVersionCode = 80100;
        /// <summary>
        /// Declared async void, so callers cannot await it and an exception inside does not come
        /// back to them.
        /// </summary>
        public static async void ShowReleaseNoteDialog(FragmentManager fragmentManager)
        {
            // On a first launch or a default version nothing is shown, but the current version is
            // still recorded so later launches compare against it.
            if (LocalSettings.IsFirstLaunch == true || IsDefaultVersion())
            {
                SetDisplayed(DisplayedVersionCode);
            }
            else if (!IsDisplayed(DisplayedVersionCode))
            {
                await ShowMultiplePageDialog(fragmentManager, new ReleaseNoteDialogSettings().ReleaseNote);
            }

        }

        /// <summary>
        /// The list must not be empty, because list[0] is read at once. Inside the loop, index
        /// always points at the page currently shown.
        /// </summary>
        static async Task ShowMultiplePageDialog(FragmentManager fragmentManager, IReadOnlyList<ReleaseNoteDialogArguments> list)
        {
            int index = 0;
            var dialog = CreateDialog(list[index]);
            dialog.Show(fragmentManager, nameof(ReleaseNoteDialogFragment));

            while (true)
            {
                var choice = await dialog.Result();
                if (choice == Choice.Back)
                {
                    dialog.Dismiss();
                    // Back on the first page (index 0) creates the same page again. Otherwise
                    // index moves down by one, for example from 1 to 0.
                    dialog = CreateDialog(index - 1 < 0 ? list[index] : list[--index]);
                    dialog.Show(fragmentManager, nameof(ReleaseNoteDialogFragment));
                    continue;
                }
                // Awaiting the same finished task again returns the same choice straight away.
                choice = await dialog.Result();

                // Close, from a dialog button or from a close_button view, is the only way out of
                // the loop.
                if (choice != Choice.Next)
                {
                    break;
                }
                dialog.Dismiss();

                // Next on the last index creates the same page again. Example with three pages:
                // from index 1, Next goes to index 2.
                dialog = CreateDialog(index + 1 >= list.Count ? list[index] : list[++index]);
                dialog.Show(fragmentManager, nameof(ReleaseNoteDialogFragment));
            }
            dialog.Dismiss();
            // The version is recorded only after Close, so a run that stops before Close shows the
            // notes again next time.
            SetDisplayed(DisplayedVersionCode);
        }

        /// <summary>
        /// Puts the page data into the Arguments bundle, which OnCreateDialog reads back.
        /// Cancelable is false, so the back key or a touch outside does not close the dialog while
        /// the loop is still waiting for a choice.
        /// </summary>
        internal static ReleaseNoteDialogFragment CreateDialog(ReleaseNoteDialogArguments arg)
        {
            var args = new Bundle();
            args.PutString(ReleaseNoteDialogArguments.ArgumentKeyTitle, arg.Title);
            args.PutInt(ReleaseNoteDialogArguments.ArgumentKeyImage, arg.Image);

            args.PutBoolean(ReleaseNoteDialogArguments.ArgumentKeyIsFirstPage, arg.IsFirstPage);
            args.PutBoolean(ReleaseNoteDialogArguments.ArgumentKeyIsLastPage, arg.IsLastPage);
            args.PutInt(ReleaseNoteDialogArguments.ArgumentKeyDialogLayout, arg.DialogLayout);

            var dialog = new ReleaseNoteDialogFragment();
            dialog.Arguments = args;
            dialog.Cancelable = false;

            return dialog;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The layout id comes from the arguments, so different pages can use different
            // layouts.
            var view = Activity.LayoutInflater.Inflate(Arguments.GetInt(ReleaseNoteDialogArguments.ArgumentKeyDialogLayout), null);


            // Only layouts that contain releaseNoteMessage2 get this HTML text; LinkMovementMethod
            // makes its anchors open when tapped.
            if (view.FindViewById(Resource.Id.releaseNoteMessage2) is TextView message2)
            {
                string html = "当社<a href=\"https://www.carrier.example/support/service/mobile/trouble/mail/email/filter/detail/autosetting/\">「迷惑メールおまかせ規制」</a>では、迷惑メールをご報告いただくことで、検知精度の向上に繋がります。<br>迷惑メール報告の方法は<a href=\"https://www.carrier.example/support/service/mobile/email/spam/#anc02\">こちら</a>";

                var spannableString = Html.FromHtml(html);
                message2.SetText(spannableString, TextView.BufferType.Normal);
                message2.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;

            }
            if (view.FindViewById(Resource.Id.releaseNoteHeaderTitle) is TextView title)
            {
                title.Text = Arguments.GetString(ReleaseNoteDialogArguments.ArgumentKeyTitle);
            }
            if (view.FindViewById(Resource.Id.releaseNoteImage2) is ImageView image)
            {
                image.SetImageResource(Arguments.GetInt(ReleaseNoteDialogArguments.ArgumentKeyImage));
            }

            var builder = new AlertDialog.Builder(Activity);
            builder.SetView(view);
            // Buttons by page flags: first and last gives Close only, first gives Next, last gives
            // Back and Close, any other page gives Back and Next.
            if (Arguments.GetBoolean(ReleaseNoteDialogArguments.ArgumentKeyIsFirstPage) && Arguments.GetBoolean(ReleaseNoteDialogArguments.ArgumentKeyIsLastPage))
            {
                builder.SetPositiveButton(ResourcesCore.AppResources.Close, (s, e) => { _tcs.TrySetResult(Choice.Close); });
            }
            else if (Arguments.GetBoolean(ReleaseNoteDialogArguments.ArgumentKeyIsFirstPage))
            {
                builder.SetPositiveButton(ResourcesCore.AppResources.Next, (s, e) => { _tcs.TrySetResult(Choice.Next); });
            }
            else if (Arguments.GetBoolean(ReleaseNoteDialogArguments.ArgumentKeyIsLastPage))
            {
                builder.SetNegativeButton(ResourcesCore.AppResources.Back, (s, e) => { _tcs.TrySetResult(Choice.Back); });
                builder.SetPositiveButton(ResourcesCore.AppResources.Close, (s, e) => { _tcs.TrySetResult(Choice.Close); });
            }
            else
            {
                builder.SetNegativeButton(ResourcesCore.AppResources.Back, (s, e) => { _tcs.TrySetResult(Choice.Back); });
                builder.SetPositiveButton(ResourcesCore.AppResources.Next, (s, e) => { _tcs.TrySetResult(Choice.Next); });
            }

            var dialog = builder.Create();

            // A close_button view inside the layout also finishes the choice with Close, in
            // addition to the dialog's own buttons.
            if (view.FindViewById(Resource.Id.close_button) is Button closeButton)
            {
                closeButton.Click += (a, e) => { _tcs.TrySetResult(Choice.Close); }; ;
            }
            return dialog;
        }
        private Task<Choice> Result()
        {
            return _tcs.Task;
        }

        enum Choice
        {
            Back,
            Close,
            Next,
        }

        private static bool IsDisplayed(string key)
        {
            var pref = Application.Context.GetSharedPreferences(PrefName, FileCreationMode.Private);
            // If prefs is null, the comparison with null is false, so the notes are shown.
            // Example: a stored 80000 gives false and the dialog shows; a stored 80100 gives true.
            return pref?.GetLong(key, 1) >= DisplayOverVersionCode;
        }
        private static void SetDisplayed(string key)
        {
            var pref = Application.Context.GetSharedPreferences(PrefName, FileCreationMode.Private);
            var versionCode = DependencyManager.Instance.Container.Resolve<IApplicationInformationUtil>().GetLongInternalVersion();
            // Stores the current internal version code under the key; Apply writes to disk in the
            // background.
            pref?.Edit()?.PutLong(key, versionCode)?.Apply();
        }

        private static bool IsDefaultVersion() => DependencyManager.Instance.Container.Resolve<IApplicationInformationUtil>().IsDefaultVersion();
    }
}
