/*
 * Configures the DRARINIX app on top of the shared BelriVo core app by overriding its setup hooks.
 * ConfigureViewModelLocator points several core pages at DRARINIX view models.
 * RegisterVendorSpecificTypes fills the Unity container with the app's pages, page models and
 * shared resolvers, and RegisterDebugTypes adds debug screens on top of the base ones. The base
 * class decides when each hook runs. OnStart starts MobileCenterManager in release builds only,
 * and Dispose sends side-menu analytics one time before handing off to the base.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.ViewModels;
using DRARINIX.AnalyticsService;
using DRARINIX.Debug.Models;
using DRARINIX.Debug.ViewModels;
using DRARINIX.Debug.Views;
using DRARINIX.Dependency;
using DRARINIX.Models;
using DRARINIX.Resources;
using DRARINIX.SideMenu;
using DRARINIX.ViewModels;
using DRARINIX.Views;
using Prism.Unity;
using System.Diagnostics;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX
{
    public partial class App : BelriVo.Core.UI.App
    {
        /// <summary>
        /// Set on the first Dispose call so the side-menu analytics are sent at most once, however
        /// often Dispose runs.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Hands the optional platform initializer, null when omitted, straight to the base app;
        /// all other setup happens in the overrides below.
        /// </summary>
        public App(Prism.Unity.IPlatformInitializer initializer = null) : base(initializer) { }

        /// <summary>
        /// Because of the Conditional attribute, the compiler drops every call to this method
        /// unless RELEASE is defined, so other builds make no call at all.
        /// </summary>
        [Conditional("RELEASE")]
        private static void StartMobileCenterForDRARINIX()
        {
            // The configuration string names a single platform key; the manager is created,
            // started and not kept in any field.
            new BelriVo.Core.Common.MobileCenterManager().Start("android={android-app-secret};");
        }

        /// <summary>
        /// With two Conditional attributes, calls to this method are kept when either DEBUG or
        /// TESTING is defined.
        /// </summary>
        [Conditional("DEBUG"), Conditional("TESTING")]
        private static void StartMobileCenterForTesting()
        {
            // Supplies keys for both iOS and Android, each in the same key=value; form as the
            // release string and joined by concatenation.
            new BelriVo.Core.Common.MobileCenterManager().Start("ios={ios-testing-app-secret};" +
                                                                 "android={android-testing-app-secret};");
        }

        protected override void OnStart()
        {
            // In builds without RELEASE this call is removed, which leaves OnStart doing nothing.
            StartMobileCenterForDRARINIX();
        }

        protected override void OnInitialized()
        {
            // Base initialization runs before InitializeComponent, so the XAML of this partial
            // class loads only after the base setup has finished.
            base.OnInitialized();

            InitializeComponent();
        }

        protected override void ConfigureViewModelLocator()
        {
            // Base mappings are registered first. The calls below then pair these core BelriVo
            // pages with DRARINIX view models, and Prism uses an explicit mapping like this
            // instead of its naming convention when it wires a page's view model.
            base.ConfigureViewModelLocator();

            Prism.Mvvm.ViewModelLocationProvider.Register<BelriVo.Core.UI.Views.MailListPage, ViewModels.MailListPageViewModel>();
            Prism.Mvvm.ViewModelLocationProvider.Register<BelriVo.Core.UI.Views.MailGroupPage, ViewModels.MailGroupPageViewModel>();
            Prism.Mvvm.ViewModelLocationProvider.Register<BelriVo.Core.UI.Views.MailSearchResultPage, ViewModels.MailSearchResultPageViewModel>();
            // From here on the core page is paired with a view model carrying the Drarinix prefix,
            // unlike the three pages above.
            Prism.Mvvm.ViewModelLocationProvider.Register<BelriVo.Core.UI.Views.MailFolderSettingsPage, ViewModels.DrarinixMailFolderSettingsPageViewModel>();
            Prism.Mvvm.ViewModelLocationProvider.Register<BelriVo.Core.UI.Views.MailComposerPage, DRARINIX.ViewModels.DrarinixMailComposerPageViewModel>();
        }

        protected override void RegisterVendorSpecificTypes(Unity.IUnityContainer container)
        {
            // Each page registered for navigation can be reached with its type name as the
            // navigation key. Each RegisterType mapping hands out a new instance of the mapped
            // class on every resolve, because no lifetime is given.
            Container.RegisterTypeForNavigation<Views.NavigationPage>();
            Container.RegisterTypeForNavigation<Views.RootPage>();
            Container.RegisterTypeForNavigation<Views.DrawerPage>();
            Container.RegisterType<BelriVo.Core.UI.Models.IDrawerPageModel, Models.DrawerPageModel>();

            // These resolvers are built once here, and the same object goes to every consumer,
            // unlike the RegisterType mappings that create a new object per resolve.
            Container.RegisterSingletonInstance<BelriVo.Core.UI.Dependency.IFolderDisplayResolver>(new DrarinixFolderDisplayResolver());
            Container.RegisterSingletonInstance<BelriVo.Core.UI.Dependency.IFilterDisplayResolver>(new DrarinixFilterDisplayResolver());

            Container.RegisterSingletonInstance<BelriVo.Core.UI.Models.Main.IMainPageItemController>(new DrarinixMainPageItemController());
            Container.RegisterType<BelriVo.Core.UI.Models.IMainPageModel, DrarinixMainPageModel>();

            Container.RegisterTypeForNavigation<Views.MailDetailCarouselPage>();
            Container.RegisterType<BelriVo.Core.UI.Models.IMailDetailPageModel, DrarinixMailDetailPageModel>();

            Container.RegisterType<BelriVo.Core.UI.Models.IMailListPageModel, DrarinixMailListPageModel>();
            Container.RegisterType<BelriVo.Core.UI.Models.IMailComposerModel, DrarinixMailComposerModel>();
            // The abstract base class, not an interface, is the lookup key here, so consumers must
            // ask for AbstractMailSearchResultPageModel to get the DRARINIX model.
            Container.RegisterType<BelriVo.Core.UI.Models.AbstractMailSearchResultPageModel, DrarinixMailSearchResultPageModel>();
            Container.RegisterType<BelriVo.Core.UI.Models.IMailSettingsPageModel, DrarinixMailSettingsPageModel>();
            Container.RegisterType<BelriVo.Core.UI.Models.IMailGroupPageModel, DrarinixMailGroupPageModel>();
            Container.RegisterType<BelriVo.Core.UI.Models.IEulaPageModel, DrarinixEulaPageModel>();

            Container.RegisterType<BelriVo.Core.UI.Models.IAnalyticsPageModel, DrarinixAnalyticsPageModel>();

            Container.RegisterTypeForNavigation<Views.DrarinixAccountSettingPage>();
            Container.RegisterType<IDrarinixAccountSettingPageModel, DrarinixAccountSettingPageModel>();

            Container.RegisterType<BelriVo.Core.UI.Models.IAccountSettingsPageModel, DrarinixAccountSettingsPageModel>();

            Container.RegisterTypeForNavigation<Views.NotificationPermissionExplanationPage>();

            Container.RegisterType<IDrarinixCreateAccountPageModel, DrarinixCreateAccountPageModel>();
            Container.RegisterTypeForNavigation<DrarinixCreateAccountPage>();

            Container.RegisterTypeForNavigation<AccountCreatePage>();
            Container.RegisterType<BelriVo.Core.UI.Models.IAccountCreatePageModel, DrarinixAccountCreatePageModel>();

            Container.RegisterTypeForNavigation<MimapAccountCreatePage>();
            Container.RegisterType<IMimapAccountCreatePageModel, MimapAccountCreatePageModel>();

            Container.RegisterType<BelriVo.Core.UI.Models.IAccountDetailsPageModel, DrarinixAccountDetailsPageModel>();
            Container.RegisterType<BelriVo.Core.UI.ViewModels.IAccountDetailsPageViewModelHelper, DrarinixAccountDetailsPageViewModelHelper>();

            Container.RegisterType<IDrarinixIndividualNotificationRegisterPageModel, DrarinixIndividualNotificationRegisterPageModel>();
            Container.RegisterTypeForNavigation<DrarinixIndividualNotificationRegisterPage>();

            // Navigation handling is mapped to DrarinixNavigationHandler. With no lifetime given,
            // each consumer that resolves INavigationHandler receives its own handler.
            Container.RegisterType<BelriVo.Core.UI.INavigationHandler, DrarinixNavigationHandler>();

            Container.RegisterTypeForNavigation<RequestPermissionsPage>();
            Container.RegisterType<IRequestPermissionsPageModel, RequestPermissionsPageModel>();

            Container.RegisterSingletonInstance<BelriVo.Core.UI.Models.IDrawerItemProvider>(new DrarinixDrawerItemProvider());

            Container.RegisterType<BelriVo.Core.UI.Models.INotificationCountUpdater, DrarinixNotificationCountUpdater>();

            Container.RegisterTypeForNavigation<MailInformationPage>();
            Container.RegisterType<IMailInformationPageModel, MailInformationPageModel>();

            // RegisterInstance in Unity keeps the given object for the life of the container, so
            // this behaves like the singleton registrations above it.
            Container.RegisterInstance<BelriVo.Core.UI.Dependency.ISyncMessageOnMainPageAppeared>(new DrarinixSyncMessageOnMainPageAppeared());

            Container.RegisterTypeForNavigation<AccountSyncSettingPage>();
            Container.RegisterType<IAccountSyncSettingPageModel, AccountSyncSettingPageModel>();

            // This registration goes through the container parameter, while the other
            // registrations in this method use the Container property.
            container.RegisterTypeForNavigation<SimpleWebAuthPage>();

            Container.RegisterTypeForNavigation<DrarinixWebSettingPage>();
            Container.RegisterType<IDrarinixWebSettingPageModel, DrarinixWebSettingPageModel>();

            Container.RegisterTypeForNavigation<DrarinixAddressPortabilitySettingPage>();

            Container.RegisterType<IDrarinixAddressPortabilitySettingPageModel, DrarinixAddressPortabilitySettingPageModel>();
            Container.RegisterType<BelriVo.Core.UI.ViewModels.IAccountSettingsPageViewModelHelper, DrarinixAccountSettingsViewModelHelper>();

            Container.RegisterTypeForNavigation<DrarinixUpdateAccountPage>();
            Container.RegisterType<IDrarinixUpdateAccountPageModel, DrarinixUpdateAccountPageModel>();

            Container.RegisterTypeForNavigation<DrarinixMailFilterConditionSettingPage>();
            Container.RegisterType<BelriVo.Core.UI.Models.IMailFilterConditionSettingPageModel, DrarinixMailFilterConditionSettingPageModel>();
            Container.RegisterType<BelriVo.Core.UI.ViewModels.IMailFilterConditionSettingPageViewModelHelper, DrarinixMailFilterConditionSettingPageViewModelHelper>();
            Container.RegisterType<IDrarinixIndividualNotificationSettingPageModel, DrarinixIndividualNotificationSettingPageModel>();
            Container.RegisterTypeForNavigation<DrarinixIndividualNotificationSettingPage>();

            Container.RegisterTypeForNavigation<AccountDbRecoveredErrorPage>();

            Container.RegisterTypeForNavigation<DrarinixAccountRestorationPage>();
            Container.RegisterType<IDrarinixAccountRestorationPageModel, DrarinixAccountRestorationPageModel>();

            Container.RegisterTypeForNavigation<DrarinixSplashPage>();
            Container.RegisterType<DRARINIX.ViewModels.IDrarinixSplashPageViewModel, DRARINIX.ViewModels.DrarinixSplashPageViewModel>();

            // Backup and restore each get their own model interface. The external storage and
            // Google Drive pages are only registered for navigation, with no model mapping here.
            Container.RegisterTypeForNavigation<DrarinixBackupRestorePage>();
            Container.RegisterType<IDrarinixBackupPageModel, DrarinixBackupPageModel>();
            Container.RegisterType<IDrarinixRestorePageModel, DrarinixRestorePageModel>();
            Container.RegisterTypeForNavigation<DrarinixRestorePage>();
            Container.RegisterTypeForNavigation<DrarinixBackupPage>();
            Container.RegisterTypeForNavigation<ExternalStorageBackupPage>();
            Container.RegisterTypeForNavigation<ExternalStorageRestorePage>();
            Container.RegisterTypeForNavigation<GoogleDriveAuthenticationPage>();

            Container.RegisterTypeForNavigation<AddressPortabilityExplanationPage>();
            Container.RegisterTypeForNavigation<ConfirmDrarinixAddressPortabilityPage>();

            // These two go into the container held by DependencyManager.Instance instead of
            // Container. As a result, code that resolves through DependencyManager gets the
            // DRARINIX folder-name resolver and resource getter.
            BelriVo.Core.Dependency.DependencyManager.Instance.Container.RegisterSingletonInstance<BelriVo.Core.UI.AnalyticsService.IAnalyticsFolderNameResolver>(new DrarinixAnalyticsFolderNameResolver());
            BelriVo.Core.Dependency.DependencyManager.Instance.Container.RegisterSingletonInstance<BelriVo.Core.UI.Resources.IResourceGetter>(new DrarinixResourcesGetter());
        }

        protected override void RegisterDebugTypes(Unity.IUnityContainer container)
        {
            // Base debug registrations run first. For an unnamed mapping Unity keeps the latest
            // one, so any interface the base also registers ends up mapped to the DRARINIX type
            // below.
            base.RegisterDebugTypes(container);
            container.RegisterType<BelriVo.Core.UI.Debug.Models.IDebugSettingsPageModel, DebugSettingsPageModel>();
            container.RegisterType<BelriVo.Core.UI.Debug.Models.IDebugOtherOperationsPageModel, DebugOtherOperationsPageModel>();

            // The push sender and update-message worker pages are registered for navigation only;
            // no model mapping for them is added here.
            container.RegisterTypeForNavigation<DebugPushSenderPage>();

            container.RegisterTypeForNavigation<DebugUpdateMessageWorkerPage>();

            container.RegisterTypeForNavigation<DebugImapReportJunkAddressSettingPage>();
            container.RegisterType<IDebugImapReportJunkAddressSettingPageModel, DebugImapReportJunkAddressSettingPageModel>();

            container.RegisterTypeForNavigation<DebugPollingSettingPage>();
            container.RegisterType<IDebugPollingSettingPageModel, DebugPollingSettingPageModel>();

            container.RegisterTypeForNavigation<DebugSimInformationSettingPage>();
            container.RegisterType<IDebugSimInformationSettingPageModel, DebugSimInformationSettingPageModel>();

            container.RegisterTypeForNavigation<DebugAddressPortableSettingPage>();
            container.RegisterType<IDebugAddressPortableSettingPageModel, DebugAddressPortableSettingPageModel>();

            container.RegisterTypeForNavigation<DebugInitialSettingPage>();
            container.RegisterType<IDebugInitialSettingPageModel, DebugInitialSettingPageModel>();
        }

        protected override void Dispose(bool disposing)
        {
            // The guard lets the analytics send happen once. base.Dispose stays outside the guard
            // and is still called on every call, whatever the value of disposing.
            if (!_disposed)
            {
                // The side menu service is resolved from the container at dispose time, so the
                // container must still hold an ISideMenuService registration at that point.
                Container.Resolve<ISideMenuService>().SendAnalytics();
                _disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
