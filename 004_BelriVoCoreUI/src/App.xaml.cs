/*
 * Defines the Prism application object for the mail UI: it loads the XAML resources, registers
 * every page, page model and shared service with the Unity containers, and exposes entry points
 * that other code calls to navigate. Prism calls RegisterTypes and ConfigureViewModelLocator while
 * it starts up, so the registrations exist before any navigation resolves a page. Two containers
 * are filled: Prism's own Container, and the one held by DependencyManager.Instance, which OnStart
 * and other code resolve from. Subclasses can add or replace registrations through
 * RegisterVendorSpecificTypes. Dispose tears down the current page tree once.
 */
using System;
using System.Diagnostics;
using Acr.UserDialogs;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core.Common;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.AnalyticsService;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.Debug.Views;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Main;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Prism;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.BelriVo;
using Prism.Unity;
using Unity;
using Unity.Lifetime;
using Xamarin.Forms;

namespace BelriVo.Core.UI
{
	public partial class App : PrismApplication, IDisposable
	{
		/// <summary>
		/// Guards Dispose so that the page teardown runs at most once, whether it is reached
		/// through Dispose or through the finalizer.
		/// </summary>
		private bool _disposed { get; set; }

		public App(IPlatformInitializer initializer = null) : base(initializer)
		{
		}

		/// <summary>
		/// Only the XAML is loaded here and no navigation takes place, so nothing is shown until a
		/// caller invokes NavigateToFirstPage.
		/// </summary>
		protected override void OnInitialized()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The handler decides which page comes first and drives this app's NavigationService,
		/// using the Initialize launch action.
		/// </summary>
		public void NavigateToFirstPage(INavigationHandler navigationHandler)
		{
			navigationHandler.GotoNextPage(LaunchAction.Initialize, NavigationService);
		}

		/// <summary>
		/// The leading slash makes this an absolute Prism navigation, so the whole stack is
		/// replaced with "/NavigationPage/MailComposerPage". Both keys come from nameof, so they
		/// match the names that RegisterTypeForNavigation uses in RegisterTypes. The returned task
		/// is not awaited, so the method returns before navigation completes.
		/// </summary>
		public void NavigateToComposerPage(NavigationParameters parameters)
		{
			NavigationService.NavigateAsync("/" + nameof(NavigationPage) + "/" + nameof(MailComposerPage), parameters);
		}

		protected override void OnStart()
		{
			// The analytics service is resolved from the DependencyManager container, not from
			// Prism's Container. Its initialization task is started but not awaited.
			var analytics = DependencyManager.Instance.Container.Resolve<IAnalyticsService>();
			analytics.InitializeFormsAsync();

			// The key string passes one entry per platform, in the form "ios=…;android=…;".
			var helper = new MobileCenterManager();
			helper.Start(
				"ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;"
			);
		}

		/// <summary>
		/// Each RegisterTypeForNavigation call makes a page reachable under its type name. Each
		/// RegisterType call without a lifetime uses Unity's default transient lifetime, so every
		/// resolve creates a new model.
		/// </summary>
		protected override void RegisterTypes()
		{
			var container = Container;
			//Views
			container.RegisterType<IPageDialogService, Prism.Services.BelriVo.BelriVoPageDialogService>();
			container.RegisterTypeForNavigation<NavigationPage>();
			container.RegisterTypeForNavigation<RootPage>();
			container.RegisterTypeForNavigation<DrawerPage>();
			container.RegisterType<IDrawerPageModel, DrawerPageModel>();
			container.RegisterTypeForNavigation<MainPage>();
			container.RegisterType<IMainPageModel, MainPageModel>();
			container.RegisterTypeForNavigation<MailSettingsPage>();
			container.RegisterType<IMailSettingsPageModel, MailSettingsPageModel>();
			container.RegisterTypeForNavigation<MailListTabbedPage>();
			container.RegisterTypeForNavigation<MailListPage>();
			container.RegisterType<IMailListPageModel, MailListPageModel>();
			container.RegisterTypeForNavigation<MailSearchResultPage>();
			container.RegisterType<AbstractMailSearchResultPageModel, MailSearchResultPageModel>();
			container.RegisterTypeForNavigation<MailDetailCarouselPage>();
			container.RegisterType<IMailDetailPageModel, MailDetailPageModel>();
			container.RegisterType<IAccountDetailsPageViewModelHelper, AccountDetailsPageViewModelHelper>();
			container.RegisterTypeForNavigation<AccountCreatePage>();
			container.RegisterType<IAccountCreatePageModel, AccountCreatePageModel>();
			container.RegisterTypeForNavigation<ImapAccountCreatePage>();
			container.RegisterType<IImapAccountCreatePageModel, ImapAccountCreatePageModel>();
			container.RegisterTypeForNavigation<MailComposerPage>();
			container.RegisterType<IMailComposerModel, MailComposerModel>();
			container.RegisterType<Models.MailComposer.ISaveScheduler, Models.MailComposer.SaveScheduler>();
			container.RegisterTypeForNavigation<MailGroupPage>();
			container.RegisterType<IMailGroupPageModel, MailGroupPageModel>();
			container.RegisterTypeForNavigation<MailFilterConditionSettingPage>();
			container.RegisterType<IMailFilterConditionSettingPageModel, MailFilterConditionSettingPageModel>();
			container.RegisterType<IMailFilterConditionSettingPageViewModelHelper, MailFilterConditionSettingPageViewModelHelper>();
			container.RegisterTypeForNavigation<MailFilterListPage>();
			container.RegisterType<IMailFilterListPageModel, MailFilterListPageModel>();
			container.RegisterTypeForNavigation<MailFolderListPage>();
			container.RegisterType<IMailFolderListPageModel, MailFolderListPageModel>();
			container.RegisterTypeForNavigation<SignatureSettingsPage>();
			container.RegisterType<ISignatureSettingsPageModel, SignatureSettingsPageModel>();

			container.RegisterTypeForNavigation<AccountSettingsPage>();
			container.RegisterType<IAccountSettingsPageModel, AccountSettingsPageModel>();
			container.RegisterType<IAccountSettingsPageViewModelHelper, AccountSettingsPageViewModelHelper>();

			container.RegisterType<IAgreePageModel, AgreePageModel>();
			container.RegisterTypeForNavigation<EulaPage>();
			container.RegisterType<IEulaPageModel, EulaPageModel>();
			container.RegisterTypeForNavigation<AnalyticsPage>();
			container.RegisterType<IAnalyticsPageModel, AnalyticsPageModel>();
			container.RegisterTypeForNavigation<OpenSourceLicensePage>();
			container.RegisterType<IOpenSourceLicensePageModel, OpenSourceLicensePageModel>();
			container.RegisterTypeForNavigation<AccountDetailsPage>();
			container.RegisterType<IAccountDetailsPageModel, AccountDetailsPageModel>();

			container.RegisterTypeForNavigation<IgnoreBatteryOptimizationsPage>();

			container.RegisterTypeForNavigation<DefaultNotificationSettingPage>();
			container.RegisterType<IDefaultNotificationSettingPageModel, DefaultNotificationSettingPageModel>();

			container.RegisterTypeForNavigation<MailFolderConditionSettingPage>();
			container.RegisterType<IMailFolderConditionSettingPageModel, MailFolderConditionSettingPageModel>();

			container.RegisterTypeForNavigation<MailFolderSettingsPage>();
			container.RegisterType<IMailFolderSettingsPageModel, MailFolderSettingsPageModel>();

			//Others
			DependencyManager.Instance.Container.RegisterSingletonInstance<IAnalyticsFolderNameResolver>(new AnalyticsFolderNameResolver());
			DependencyManager.Instance.Container.RegisterSingletonInstance<IResourceGetter>(new ResourceGetter());

			// Each instance is created at once, here, and the same object is returned on every
			// resolve for the life of the container.
			container.RegisterSingletonInstance<IFolderDisplayResolver>(new BelriVoFolderDisplayResolver());
			container.RegisterSingletonInstance<IFilterDisplayResolver>(new BelriVoFilterDisplayResolver());
			container.RegisterSingletonInstance<IMainPageItemController>(new BelriVoMainPageItemController());
			container.RegisterSingletonInstance<IProfileIconProvider>(new ProfileIconProvider());
			container.RegisterSingletonInstance<IDrawerItemProvider>(new DrawerItemProvider());
			container.RegisterSingletonInstance<INotificationCountUpdater>(new DefaultNotificationCountUpdater());
			container.RegisterSingletonInstance<ISyncMessageOnMainPageAppeared>(new BelriVoSyncMessageOnMainPageAppeared());
		  
			container.RegisterSingletonInstance<INavigationHandler>(new BelriVoNavigationHandler());
			// Vendor registrations run after the defaults, so re-registering one of the interfaces
			// above replaces that mapping in Unity. Debug registrations run last of all.
			RegisterVendorSpecificTypes(container);
			RegisterDebugTypes(container);


			// This is transient and lives in the DependencyManager container, so each resolve
			// there gets a new PermissionChecker.
			DependencyManager.Instance.Container.RegisterType<IPermissionChecker, PermissionChecker>();
		}

		/// <summary>
		/// Because of the Conditional attributes, the compiler drops every call to this method
		/// unless DEBUG or TESTING is defined where the call is compiled. In other builds the debug
		/// pages and their models are never registered, so any navigation to them fails.
		/// </summary>
		[Conditional("DEBUG")]
		[Conditional("TESTING")]
		protected virtual void RegisterDebugTypes(IUnityContainer container)
		{
			container.RegisterTypeForNavigation<DebugMenuPage>();
			container.RegisterType<IDebugMenuPageModel, DebugMenuPageModel>();
			container.RegisterTypeForNavigation<DebugSettingsPage>();
			container.RegisterType<IDebugSettingsPageModel, DebugSettingsPageModel>();
			container.RegisterTypeForNavigation<DebugReceiveMessagePage>();
			container.RegisterType<IDebugReceiveMessagePageModel, DebugReceiveMessagePageModel>();
			container.RegisterTypeForNavigation<DebugDummyMessagePage>();
			container.RegisterType<IDebugDummyMessagePageModel, DebugDummyMessagePageModel>();
			container.RegisterTypeForNavigation<DebugAdsSettingsPage>();
			container.RegisterType<IDebugAdsSettingsPageModel, DebugAdsSettingsPageModel>();
			container.RegisterTypeForNavigation<DebugFontSizeCheckPage>();
			container.RegisterTypeForNavigation<DebugAccountOperationsPage>();
			container.RegisterType<IDebugAccountOperationsPageModel, DebugAccountOperationsPageModel>();
			container.RegisterTypeForNavigation<DebugFolderOperationsPage>();
			container.RegisterType<IDebugFolderOperationsPageModel, DebugFolderOperationsPageModel>();
			container.RegisterTypeForNavigation<DebugMessageOperationsPage>();
			container.RegisterType<IDebugMessageOperationsPageModel, DebugMessageOperationsPageModel>();
			container.RegisterTypeForNavigation<DebugOtherOperationsPage>();
			container.RegisterType<IDebugOtherOperationsPageModel, DebugOtherOperationsPageModel>();
			container.RegisterTypeForNavigation<DebugUpdateInfoSettingsPage>();
			container.RegisterType<IDebugUpdateInfoSettingsPageModel, DebugUpdateInfoSettingsPageModel>();
			container.RegisterTypeForNavigation<DebugSystemInfoPage>();
			container.RegisterTypeForNavigation<DebugAnalyticsPage>();
		}

		/// <summary>
		/// This is an empty hook that subclasses override to add or swap registrations. It receives
		/// Prism's container.
		/// </summary>
		protected virtual void RegisterVendorSpecificTypes(IUnityContainer container)
		{
		}

		protected override void ConfigureViewModelLocator()
		{
			// The base call sets up Prism's convention-based lookup. The explicit registration
			// that follows pairs MailSearchResultPage with MailSearchResultPageViewModel instead
			// of the view model the naming convention would pick.
			base.ConfigureViewModelLocator();
			ViewModelLocationProvider.Register<MailSearchResultPage, MailSearchResultPageViewModel>();
		}

		#region IDispose

		public void Dispose()
		{
			Dispose(true);
			// The finalizer is suppressed because teardown has already run. Without this,
			// Dispose(false) would still be called later, although the flag would make it return
			// at once.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When disposing is false (the finalizer path), only the flag is set and no pages are
		/// touched, because other managed objects may already have been finalized.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{

			if (_disposed)
			{
				return;
			}

			_disposed = true;
			if (disposing)
			{
				if (MainPage != null)
				{
					// When the root is a MasterDetailPage, its Master page is destroyed separately
					// first, and then the root itself is destroyed. Any other kind of root gives
					// null here and is destroyed alone.
					var page = (MainPage as MasterDetailPage)?.Master;
					if (page != null)
					{
						PageUtilities.DestroyPage(page);
					}
					PageUtilities.DestroyPage(MainPage);
				}
			}
		}

		~App()
		{
			Dispose(false);
		}
		#endregion IDispose

		/// <summary>
		/// Publishes the protected NavigationService so code outside the class can navigate.
		/// </summary>
		public INavigationService Navigation => NavigationService;
	}
}
