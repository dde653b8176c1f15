/*
 * Hosts the Xamarin.Forms app in an unexported activity that opens the backup page, the restore
 * page or the combined page, chosen by the launching intent's "type" extra. The app is built with
 * the Android initializer bound to this activity. Forms is set up only if it is not yet
 * initialized, and Xamarin.Essentials is then initialized every time. The static
 * LaunchedFromTransferApp flag is raised when a page is opened and cleared when the activity is
 * destroyed, so other code can tell whether this launch path is active.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using BelriVo.Core.Droid;
using BelriVo.Core.Logging;
using BelriVo.Core.UI;
using DRARINIX.Extensions;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DRARINIX.Common.Droid
{
	/// <summary>
	/// KDDI版のバックアップ復元アクティビティです。
	/// </summary>
	[Activity(Name = "com.drarinix.android.auemail.CommonInAppBackupRestoreActivity",
		Theme = "@style/MyTheme.MailTo",
		MainLauncher = false, AutoRemoveFromRecents = true,
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize | ConfigChanges.SmallestScreenSize,
		Exported = false)]
	public class CommonInAppBackupRestoreActivity : FormsInitializeActivity
	{
		private const string LogTag = "CommonInAppBackupRestoreActivity";
		public static bool LaunchedFromTransferApp { get; private set; } = false;

		protected override BelriVo.Core.UI.App NewApp()
		{
			return new App(new AndroidInitializer(this));
		}

		protected override void InitializeLayoutResources()
		{
			// オーバーライド
			FormsAppCompatActivity.TabLayoutResource = Resource.Layout.drarinix_tabbar;
			FormsAppCompatActivity.ToolbarResource = Resource.Layout.drarinix_toolbar;
		}

		protected override void InitializeXamarinForms(Bundle savedInstanceState)
		{
			// Forms may already be initialized in this process by another activity; the check
			// avoids a second Forms.Init.
			if (!Forms.IsInitialized)
			{
				InitializeXamarinFormsInternal(savedInstanceState);
			}

			Xamarin.Essentials.Platform.Init(this, savedInstanceState);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			// Essentials receives the permission result before the base class handles it, so its
			// pending permission requests can complete.
			Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		protected virtual void InitializeXamarinFormsInternal(Bundle savedInstanceState)
		{
			Forms.Init(this, savedInstanceState);
		}

		protected override void OnDestroy()
		{
			// Cleared before base teardown, so the flag is false once this activity has gone.
			LaunchedFromTransferApp = false;

			base.OnDestroy();
		}

		protected override void NavigateToMainPage()
		{
			// Without an intent there is no type to route on, so no page is opened and the flag
			// stays unchanged.
			if (Intent == null)
			{
				return;
			}

			string type = Intent.GetStringExtra("type");

			this.GotoBackupPage(type);
		}

		private void GotoBackupPage(string type)
		{
			LaunchedFromTransferApp = true;

			NavigationParameters navigationParameters = new NavigationParameters();
			// The raw type, even null, goes into the parameters so the target page can read the
			// launch type.
			navigationParameters.SetLaunchType(type);

			// "restore" opens DrarinixRestorePage and "backup" opens DrarinixBackupPage. A null or
			// any other value, such as "export", falls through to the combined
			// DrarinixBackupRestorePage.
			switch (type)
			{
				case "restore":
					FormsApp.Navigation.NavigateAsync("/NavigationPage/DrarinixRestorePage", navigationParameters, null, true);
					break;
				case "backup":
					FormsApp.Navigation.NavigateAsync("/NavigationPage/DrarinixBackupPage", navigationParameters, null, true);
					break;
				default:
					FormsApp.Navigation.NavigateAsync("/NavigationPage/DrarinixBackupRestorePage", navigationParameters, null, true);
					break;
			}
		}
	}
}
