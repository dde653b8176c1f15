/*
 * Registers this app's Android-side services in the Unity container after the base platform
 * registrations. The activity passed at construction is handed to the services that need it.
 */
using Unity;
using Android.App;
using BelriVo.Core.Droid;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Dependency;
using DRARINIX.SideMenu;
using DRARINIX.Common.Droid.SideMenu;
using Xamarin.Forms;
using DRARINIX.Provisioning;
using DRARINIX.Common.Droid.Provisioning;
using DRARINIX.Common.Droid.Dependency;
using DRARINIX.Common.Droid.Utility;
using DRARINIX.Utility;

namespace DRARINIX.Common.Droid
{
    public class AndroidInitializer : BelriVo.Core.Droid.AndroidInitializer
    {
        /// <summary>
        /// The activity that created the app. The provisioning service and the device utility are
        /// both built against this same instance.
        /// </summary>
        private Activity _activity;

        public AndroidInitializer(Activity activity)
        {
            _activity = activity;
        }

        public override void RegisterTypes(IUnityContainer container)
        {
            base.RegisterTypes(container);

            // Each service is created once, here, and registered as a single shared instance for
            // its interface.
            container.RegisterSingletonInstance<ITestPushSender>(new TestPushSender());
            container.RegisterSingletonInstance<ISideMenuService>(new SideMenuService_Android());

            // Provisioning
            container.RegisterSingletonInstance<IProvisioningFromExternalService>(new ProvisioningFromExternalService_Android(_activity));

            // IFormsDeviceUtil
            container.RegisterSingletonInstance<IFormsDeviceUtil>(new FormsDeviceUtil(_activity));
        }
    }
}
