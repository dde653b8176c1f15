/*
 * Shows the update-notification alert as a native Android dialog when Xamarin.Forms code sends the
 * alert signal. SubscribeMessagingCenter registers a handler, with the activity as subscriber,
 * that builds the dialog through CreateDialog and shows it. The dialog reports the pressed button
 * and the checkbox state back through arguments.SetResult.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using BelriVo.Core.UI.UpdateNotification;
using Xamarin.Forms;

namespace BelriVo.Core.Droid.UpdateNotification
{
    public static class UpdateNotificationAlertSubscriber
    {
        [System.Security.SecuritySafeCritical]
        public static void SubscribeMessagingCenter(Activity activity)
        {
            // The activity is the subscriber key, so unsubscribing needs the same activity and
            // message name; the handler runs only for messages sent by a Page with these argument
            // types.
            MessagingCenter.Subscribe<Page, UpdateNotificationAlertArguments>(
                activity,
                "BelriVo.Core.UI.UpdateNotificationAlertSignalName",
                (page, arguments) =>
                {
                    var dialog1 = CreateDialog(activity, arguments);
                    dialog1.Show();
                });
        }

        [System.Security.SecuritySafeCritical]
        internal static Dialog CreateDialog(Activity activity, UpdateNotificationAlertArguments arguments)
        {
            LayoutInflater layoutInflater = LayoutInflater.From(activity);
            Android.Views.View layout = layoutInflater.Inflate(Resource.Layout.update_dialog_layout, null);
            var textView = (TextView)layout.FindViewById(Resource.Id.text_update);
            // FromHtml with a mode flag exists only from API 24; older versions use the
            // single-argument overload.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                textView.TextFormatted = Html.FromHtml(arguments.Message, FromHtmlOptions.ModeCompact);
            }
            else
            {
                textView.TextFormatted = Android.Text.Html.FromHtml(arguments.Message);
            }

            var checkShowNext = (Android.Widget.CheckBox)layout.FindViewById(Resource.Id.check_show_next);
            checkShowNext.Text = arguments.DoNotDisplayDialogFromNextTimeMessage;
            // A null label hides the "don't show again" checkbox, so the user cannot tick it.
            if (arguments.DoNotDisplayDialogFromNextTimeMessage == null)
            {
                checkShowNext.Visibility = ViewStates.Gone;
            }

            // One handler serves both buttons: Which equals the positive-button constant only for
            // Accept, so any other value counts as Cancel.
            EventHandler<DialogClickEventArgs> handler = (sender, e) =>
            {
                var reason = e.Which == (int)DialogButtonType.Positive ?
                                        UpdateNotificationAlertCloseReason.Accept :
                                        UpdateNotificationAlertCloseReason.Cancel;
                arguments.SetResult(new UpdateNotificationAlertResult(reason, checkShowNext.Checked));
            };
            var dialog = new AlertDialog.Builder(activity)
                .SetView(layout)
                .SetCancelable(false)
                .SetPositiveButton(arguments.Accept, handler)
                .SetNegativeButton(arguments.Cancel, handler)
                .Create();

            return dialog;
        }
    }
}
