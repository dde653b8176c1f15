/*
 * Base for the main activity that adds intent handling and resume-time checks on top of the Forms
 * setup in FormsInitializeActivity. Intent actions go through IntentActionTask with a flag saying
 * whether they came with creation, and each resume checks storage capacity and then the message
 * count.
 */
using System.Security;
using Acr.UserDialogs;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using BelriVo.Core.DataStore;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Droid.Utility;
using BelriVo.Core.UI;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.Utility;
using Prism.Navigation;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.BelriVo;
using System;
using BelriVo.Core.Droid.Services;
using BelriVo.Core.Utility;
using System.Threading.Tasks;
using BelriVo.Core.Logging;
using Android.App;
using Plugin.CurrentActivity;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace BelriVo.Core.Droid
{

	public abstract class CoreMainActivity : FormsInitializeActivity
	{
		protected override async void OnCreate(Bundle savedInstanceState)
		{
			PerformanceLogger.LogR("CoreMainActivity#OnCreate() [start]");
			base.OnCreate(savedInstanceState);
			// OnCreate is async void, so this await hands control back to Android;
			// OnCreateInternal and the end log run only after the intent action completes.
			await LoadIntentActionAsync(FormsApp, Intent, true);
			OnCreateInternal();
			PerformanceLogger.LogR("CoreMainActivity#OnCreate() [end]");
		}

		protected virtual void OnCreateInternal()
		{
			PerformanceLogger.LogR("CoreMainActivity#OnCreateInternal() [start]");
			UserDialogs.Init(this);
			PerformanceLogger.LogR("CoreMainActivity#OnCreateInternal() [end]");
		}

		protected override async void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			// Passes false for launched, unlike OnCreate.
			await LoadIntentActionAsync(FormsApp, intent, false);
		}

		protected override async void OnResume()
		{
			base.OnResume();
			await new StorageCapacityCheck().CheckStorageCapacityAsync(new CommonDataStore(), FragmentManager);

			try
			{
				// Only a full database reported by the message count check is caught here;
				// exceptions from the storage check above are not.
				await new MessageCountCheck_Android(this).CheckMessageCountAsync(new CommonDataStore());
			}
			catch (DatabaseFullStorageException)
			{
				new FullStorageHandler(this).HandleFullStorage();
			}
		}

		protected override void InitializeXamarinForms(Bundle savedInstanceState)
		{
			Xamarin.Essentials.Platform.Init(this, savedInstanceState);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			// Xamarin.Essentials gets the result first; the base then forwards it to
			// Plugin.Permissions.
			Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		[SecuritySafeCritical]
		protected override void NavigateToMainPage()
		{
			PerformanceLogger.LogR("CoreMainActivity#NavigateToMainPage() [start]");
			// The navigation handler comes from the container built by the app in base OnCreate.
			FormsApp.NavigateToFirstPage(AppContainer.Resolve<INavigationHandler>());
			PerformanceLogger.LogR("CoreMainActivity#NavigateToMainPage() [end]");
		}

		protected virtual async Task LoadIntentActionAsync(App app, Intent intent, bool launched)
		{
			await new IntentActionTask(app).ExecuteAsync(intent, launched);
		}
	}
}
