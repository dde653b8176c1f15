/*
 * Activity for mailto requests that checks the operation restriction on each resume. While the app
 * screen is restricted it shows the migration alert and stops; otherwise it joins the backup size
 * callback list and starts a backup size check. It stays subscribed to restriction changes for its
 * whole life and closes itself when a change to the restricted state arrives. Before showing the
 * main page it may redirect to a startup error page.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using BelriVo.Core.UI;
using DRARINIX.GooglePlay.Utility;
using System;
using DRARINIX.Common.Droid;
using DRARINIX.Common.Droid.Backup;

namespace DRARINIX.GooglePlay
{
    /// <summary>
    /// Mailtoからリクエストされたアクティビティです
    /// </summary>
    [Activity(Name = "com.drarinix.android.aumail.MailToActivity")]
    public class MailToActivity : Common.Droid.MailToActivity, IMessageDialog
    {
        /// <summary>
        /// Weak so the shared callback list does not keep a finished activity alive; the same
        /// object is removed in OnPause.
        /// </summary>
        private WeakReference<IMessageDialog> _selfRef;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DrarinixOperationRestrictManager.Subscribe(HandleOperationManagerEvent);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (DrarinixOperationRestrictManager.OperationRestrictState == RestrictState.RestrictDisplayAppScreen)
            {
                ShowAlertMessageDialog(DRARINIX.Resources.DrarinixResources.DataMigrationCannotLaunch);
                return;
            }

            // A new reference is created on each passing resume, so each resume and pause pair
            // adds and removes its own entry.
            _selfRef = new WeakReference<IMessageDialog>(this);
            BackupSizeOverReceiver.CallbackRefs.Add(_selfRef);
            new BackupSizeCheckAction().StartBackupSizeCheck(new BackupSizeCheckContextWrapper(this));
        }

        protected override void NavigateToMainPage()
        {
            var errorPage = new AppStartupCheck(ApplicationContext).ErrorPage;

            if (string.IsNullOrEmpty(errorPage))
            {
                base.NavigateToMainPage();
                return;
            }

            // A non-empty route from the startup check replaces the main page.
            FormsApp.Navigation.NavigateAsync(errorPage);
        }

        protected override void OnPause()
        {
            BackupSizeOverReceiver.CallbackRefs.Remove(_selfRef);
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DrarinixOperationRestrictManager.Unsubscribe(HandleOperationManagerEvent);
        }

        protected override void InitializeXamarinFormsInternal(Bundle savedInstanceState)
        {
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            base.InitializeXamarinFormsInternal(savedInstanceState);
        }

        private void HandleOperationManagerEvent(RestrictState state)
        {
            // 通常はスルー、利用規制なら終了する。その他は無視。
            switch (state)
            {
                case RestrictState.None:
                    break;
                case RestrictState.RestrictDisplayAppScreen:
                    // Finish runs through RunOnUiThread so the activity is closed on the UI
                    // thread, whichever thread raised the event.
                    RunOnUiThread(() =>
                    {
                        Finish();
                    });
                    break;
            }
        }
        // IMessageDialog

        public void ShowAlertMessageDialog(string message)
        {
            DuringMigrationAlertMessageDialogFragment.ShowMessageDialog(FragmentManager, message);
        }
    }
}
