/*
 * An Android activity that receives the browser redirect at the end of OAuth2 sign-in. It passes
 * the redirect URL to the shared authenticator in AuthenticationState, then brings the app's main
 * activity back. Subclasses supply the redirect-URI check and the main activity type. OnCreate
 * runs OnCreateInternal, which delivers the URL or reports an error and then calls Finish, and
 * after that starts the main activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core.Common.OAuth2;
using BelriVo.Core.Droid;
using BelriVo.Core.UI.Resources;

namespace Belrivo.Core.Droid
{
    public abstract class OAuth2InterceptorActivity : Activity
    {
        protected internal abstract Boolean IsValidRedirectUri(String uriString);

        protected abstract Type GetMainActivity();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            OnCreateInternal(savedInstanceState);

            // This runs after OnCreateInternal returns, whether it delivered the URL or reported
            // an error.
            var activity = new Intent(this, GetMainActivity());
            // With ClearTop and SingleTop, if the main activity is already in the task, the
            // activities above it are removed and the existing instance receives the intent
            // instead of being recreated.
            activity.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            this.StartActivity(activity);
        }

        internal void OnCreateInternal(Bundle savedInstanceState)
        {
            const String empty = "";

            // リダイレクト URL を処理します。
            // OAuth2 認証の過程でブラウザーから作成したアプリに戻ってきます。
            // 呼び出し元でハンドラーを登録しているので、ハンドラーを呼び出します。
            var url = Intent.DataString;
            // A null or relative DataString makes isValidUri false.
            var isValidUri = System.Uri.TryCreate(url, UriKind.Absolute, out var uri);

            if (AuthenticationState.Authenticator == null)
            {
                // With no authenticator there is nothing to deliver the URL to. The dialog gets
                // only the OK (negative) button, because the positive text is empty and its
                // handler is null.
                ShowAlertDialog(
                title: empty,
                message: Application.Context.Resources.GetString(Resource.String.error_case_authenticator_instance_is_null),
                positiveButtonText: empty,
                onClickPositiveButtonEventHandler: null,
                negativeButtonText: AppResources.OK,
                onClickNegativeButtonEventHandler: (sender, e) =>
                {
                    Finish();
                }
                );
                Finish();
                return;
            }

            // Both the absolute-URI parse and the subclass check must pass. On failure, OnError
            // receives a localized message rather than the URL.
            if (!isValidUri || !IsValidRedirectUri(url))
            {
                AuthenticationState.Authenticator.OnError(Application.Context.Resources.GetString(Resource.String.error_case_invalid_redirect_url_was_found));
                Finish();
                return;
            }

            // The authenticator receives the parsed absolute URI, not the raw string.
            AuthenticationState.Authenticator.OnPageLoading(uri);
            Finish();
        }

        /// <summary>
        /// A button is added only when both its text is non-empty and its handler is non-null. An
        /// empty title leaves the dialog without a title.
        /// </summary>
        protected internal virtual void ShowAlertDialog(String title, String message,
            String positiveButtonText, EventHandler<DialogClickEventArgs> onClickPositiveButtonEventHandler,
            String negativeButtonText, EventHandler<DialogClickEventArgs> onClickNegativeButtonEventHandler)
        {
            var builder = new AlertDialog.Builder(this);
            if (!String.IsNullOrEmpty(title))
            {
                builder.SetTitle(title);
            }

            builder.SetMessage(message);

            if (!String.IsNullOrEmpty(positiveButtonText) && onClickPositiveButtonEventHandler != null)
            {
                builder.SetPositiveButton(positiveButtonText, onClickPositiveButtonEventHandler);
            }

            if (!String.IsNullOrEmpty(negativeButtonText) && onClickNegativeButtonEventHandler != null)
            {
                builder.SetNegativeButton(negativeButtonText, onClickNegativeButtonEventHandler);
            }

            var dialog = builder.Create();
            dialog.Show();
        }
    }
}
