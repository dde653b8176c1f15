/*
 * Base activity that builds the Xamarin.Forms app, loads it and wires platform services before a
 * subclass navigates to the first page. OnCreate runs in a fixed order: layout resources, base
 * creation, locale, renderer plugins, the app and its container, loading under a checked intent,
 * popup subscription, the subclass's NavigateToMainPage and the status bar color. An intent whose
 * data string System.Uri cannot parse is passed on with its data removed for the length of the
 * call.
 */
using System;
using System.Globalization;
using System.Security;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.ViewPager.Widget;
using BelriVo.Core.Droid;
using BelriVo.Core.Droid.Renderers;
using BelriVo.Core.Droid.Services;
using BelriVo.Core.Droid.UpdateNotification;
using BelriVo.Core.Logging;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Resources;
using FFImageLoading.Forms.Platform;
using Java.Util;
using Plugin.Permissions;
using Prism;
using Prism.Unity;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.BelriVo;

using static AndroidX.ViewPager.Widget.ViewPager;

namespace BelriVo.Core.Droid
{
	public abstract class FormsInitializeActivity : FormsAppCompatActivity
	{
		private const string LogTag = "FormsInitializeActivity";

		protected IUnityContainer AppContainer { get; private set; }
		protected internal App FormsApp { get; internal set; }

		protected FormsInitializeActivity()
		{
			BelriVo.Core.Droid.Services.EntryAlertService.Subscribe(this);
		}

		[SecuritySafeCritical]
		protected override void OnCreate(Bundle savedInstanceState)
		{
			PerformanceLogger.LogR("FormsInitializeActivity#OnCreate() [start]");

			// Set first so they are in place before the base activity and LoadApplication run.
			InitializeLayoutResources();
			base.OnCreate(savedInstanceState);

			InitLocale();

			CachedImageRenderer.Init(true);
			InitializeXamarinForms(savedInstanceState);

			ComposerEntryRenderer.Init(this);
			CarouselView.FormsPlugin.Android.CarouselViewRenderer.Init();

			UpdateNotificationAlertSubscriber.SubscribeMessagingCenter(this);

			FormsApp = NewApp();

			// The container comes from the created app, so AppContainer is usable only from this
			// point.
			AppContainer = FormsApp.Container;

			BelriVo.Core.Logging.Logging.DebugR(LogTag,
				"FormsInitializeActivity#OnCreate Intent information before validation: " +
				$"Action={Intent.Action ?? "null"} " +
				$"DataString={Intent.DataString ?? "null"}");

			RunActionWithValidatingIntent(this.Intent, argIntent =>
			{
				// argIntent is the same object as Intent, so when the data was removed this log
				// shows DataString=null.
				BelriVo.Core.Logging.Logging.DebugR(LogTag,
					"FormsInitializeActivity#OnCreate Intent information with validation: " +
					$"Action={Intent.Action ?? "null"} " +
					$"DataString={Intent.DataString ?? "null"}");
				LoadApplication(FormsApp);
			});

			BelriVo.Core.Logging.Logging.DebugR(LogTag,
				"FormsInitializeActivity#OnCreate Intent information after validation: " +
				$"Action={Intent.Action ?? "null"} " +
				$"DataString={Intent.DataString ?? "null"}");

			PopupManager.Subscribe(this);
			NavigateToMainPage();

			InitializeStatusBarColor();

			PerformanceLogger.LogR("FormsInitializeActivity#OnCreate() [end]");
		}

		protected override void OnNewIntent(Intent intent)
		{
			RunActionWithValidatingIntent(intent, argIntent =>
			{
				base.OnNewIntent(argIntent);
			});
		}


		public override void OnWindowAttributesChanged(WindowManagerLayoutParams @params)
		{
			// Forced on every attribute change so the window resizes for the soft keyboard instead
			// of panning.
			@params.SoftInputMode = SoftInput.AdjustResize;
			base.OnWindowAttributesChanged(@params);
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);

			// Dropping the saved fragment state keeps Android from recreating support fragments
			// when the activity is restored.
			outState.Remove("android:support:fragments");
		}

		[SecuritySafeCritical]
		protected override void OnDestroy()
		{
			BelriVo.Core.Droid.Services.EntryAlertService.Unsubscribe(this);
			PopupManager.Unsubscribe(this);
			base.OnDestroy();
			FormsApp?.Dispose();
		}

		[SecuritySafeCritical]
		internal virtual Page FindCurrentPage()
		{
			try
			{
				// Returns the top page of a navigation stack, otherwise the main page itself, or
				// null when no app exists.
				if (FormsApp?.MainPage is NavigationPage)
				{
					return ((NavigationPage)FormsApp.MainPage).CurrentPage;
				}
				else
				{
					return FormsApp?.MainPage;
				}
			}
			finally
			{
			}
		}

		[SecuritySafeCritical]
		private static void InitLocale()
		{
			// Java locales use underscores, so "ja_JP" becomes "ja-JP"; a name .NET does not know
			// falls back to "en".
			string systemLanguage = Locale.Default.ToString().Replace("_","-");

			try
			{
				AppResources.Culture = new CultureInfo(systemLanguage);
			}
			catch (CultureNotFoundException)
			{
				AppResources.Culture = new CultureInfo("en");
			}
		}

		internal static void RunActionWithValidatingIntent(Intent intent, Action<Intent> action)
		{
			var dataString = intent.DataString;
			Uri uri = null;

			// A null data string runs the action directly; only text that System.Uri cannot parse
			// leads to the data removal.
			if (dataString != null && !Uri.TryCreate(dataString, UriKind.RelativeOrAbsolute, out uri))
			{
				var uriData = intent.Data;
				intent.SetData(null);
				action.Invoke(intent);
				// The original data is put back after the action, so later readers of the intent
				// see it unchanged.
				intent.SetData(uriData);
				return;
			}

			action.Invoke(intent);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			// Does not call base; CoreMainActivity calls this after Xamarin.Essentials.
			PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		[SecuritySafeCritical]
		protected virtual App NewApp()
		{
			return new App(new AndroidInitializer());
		}

		protected virtual void InitializeLayoutResources()
		{
			TabLayoutResource = Resource.Layout.tabbar;
			ToolbarResource = Resource.Layout.toolbar;
		}

		protected abstract void InitializeXamarinForms(Bundle savedInstanceState);

		protected abstract void NavigateToMainPage();

		protected virtual void InitializeStatusBarColor()
		{
			var view = Window.DecorView;
#pragma warning disable 618
			// Clearing LightStatusBar gives light status bar icons, suited to the dark colors set
			// below.
			view.SystemUiVisibility = (StatusBarVisibility)((int)view.SystemUiVisibility & ~(int)SystemUiFlags.LightStatusBar);
#pragma warning restore 618

			TypedValue outValue = new TypedValue();
			Theme.ResolveAttribute(Android.Resource.Attribute.ColorPrimaryDark, outValue, true);
			// A ResourceId of 0 means colorPrimaryDark did not resolve to a resource, so black is
			// used.
			if (outValue.ResourceId != 0)
			{
				Window.SetStatusBarColor(Resources.GetColor(outValue.ResourceId, Theme));
			}
			else
			{
				Window.SetStatusBarColor(Android.Graphics.Color.Black);
			}
		}

		public override bool DispatchTouchEvent(MotionEvent ev)
		{
			if (ev.Action == MotionEventActions.Down)
			{
				// Each touch-down records this activity as the one last touched, before normal
				// dispatch.
				var app = BelriVoCoreApplication.Instance;
				if (app != null)
				{
					app.LastTouchedActivity = this;
				}
			}

			return base.DispatchTouchEvent(ev);
		}
	}
}
