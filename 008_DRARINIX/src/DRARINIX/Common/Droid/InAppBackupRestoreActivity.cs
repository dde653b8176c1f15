/*
 * An exported, single-task activity that hosts the Forms app and always starts at the splash page,
 * passing the launching intent's "type" extra along as the launch type. It does not initialize
 * Xamarin.Essentials, and it does not choose between backup and restore itself.
 */
using Android.App;
using BelriVo.Core.Droid;
using DRARINIX.Extensions;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DRARINIX.Common.Droid
{
    [Activity(Name = "com.drarinix.android.auemail.InAppBackupRestoreActivity",
        Theme = "@style/MyTheme.Main",
        MainLauncher = false, AutoRemoveFromRecents = true,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize,
        Exported = true,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    public class InAppBackupRestoreActivity : FormsInitializeActivity
    {
        private const string LogTag = nameof(InAppBackupRestoreActivity);

        protected override BelriVo.Core.UI.App NewApp()
        {
            // The app is built with the Android initializer bound to this activity, so
            // activity-dependent services use it.
            return new App(new AndroidInitializer(this));
        }

        protected override void InitializeLayoutResources()
        {
            // オーバーライド
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.drarinix_tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.drarinix_toolbar;
        }

        protected override void InitializeXamarinForms(Android.OS.Bundle savedInstanceState)
        {
            // Skips Forms.Init when another activity in the process has already initialized Forms.
            if (!Forms.IsInitialized)
            {
                InitializeXamarinFormsInternal(savedInstanceState);
            }
        }

        protected virtual void InitializeXamarinFormsInternal(Android.OS.Bundle savedInstanceState)
        {
            Forms.Init(this, savedInstanceState);
        }

        protected override void NavigateToMainPage()
        {
            NavigationParameters navigationParameters = new NavigationParameters();
            // Without an intent the parameters stay empty, so the splash page gets no launch type.
            if (Intent != null)
            {
                var type = Intent.GetStringExtra("type");
                navigationParameters.SetLaunchType(type);
            }

            FormsApp.Navigation.NavigateAsync("DrarinixSplashPage", navigationParameters, null, true);
        }
    }
}
