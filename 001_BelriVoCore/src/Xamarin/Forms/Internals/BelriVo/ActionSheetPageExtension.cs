/*
 * Carries an action sheet request from a page to whatever displays the sheet, using Xamarin.Forms
 * MessagingCenter. DisplayActionSheet packs the title and tagged buttons into ActionSheetArguments
 * and sends them under ActionSheetSignalName. It returns a task that completes only when a
 * receiver calls SetResult.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals.BelriVo
{
    /// <summary>
    /// Hidden from editor completion lists. Cancel and Destruction may be null when the caller has
    /// no such button.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ActionSheetArguments
    {
        public ActionSheetArguments(
            string title,
            ActionSheetButtonArgument cancel,
            ActionSheetButtonArgument destruction,
            IEnumerable<ActionSheetButtonArgument> buttons)
        {
            Title = title;
            Cancel = cancel;
            Destruction = destruction;
            Buttons = buttons;
            Result = new TaskCompletionSource<string>();
        }

        public IEnumerable<ActionSheetButtonArgument> Buttons { get; private set; }

        public ActionSheetButtonArgument Cancel { get; private set; }

        public ActionSheetButtonArgument Destruction { get; private set; }

        public TaskCompletionSource<string> Result { get; }

        public string Title { get; private set; }

        public void SetResult(string result)
        {
            // TrySetResult keeps the first result and ignores later calls instead of throwing.
            // BelriVoPageDialogService compares the resulting string against the button tags.
            Result.TrySetResult(result);
        }
    }

    public class ActionSheetButtonArgument
    {
        public ActionSheetButtonArgument(string tag, string text)
        {
            Tag = tag;
            Text = text;
        }

        public string Tag { get; }

        public string Text { get; }
    }

    public static class ActionSheetPageExtension
    {
        public const string ActionSheetSignalName = "Xamarin.ComoSia.ShowActionSheet";

        public static Task<string> DisplayActionSheet(
            this Page self,
            string title,
            ActionSheetButtonArgument cancel,
            ActionSheetButtonArgument destruction,
            params ActionSheetButtonArgument[] buttonsArgument)
        {
            var args = new ActionSheetArguments(title, cancel, destruction, buttonsArgument);

            // If no receiver is subscribed under this name, nothing calls SetResult and the
            // returned task never completes.
            MessagingCenter.Send<Page, ActionSheetArguments>(self, ActionSheetSignalName, args);
            return args.Result.Task;
        }
    }
}
