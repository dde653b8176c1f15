/*
 * Extends the shared Android initializer so the app's Unity container also holds a Google Play
 * provisioning service built around the activity passed in.
 */
using Android.App;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core.Common.AnalyticsService;

using DRARINIX.Provisioning;
using DRARINIX.Common.Droid.Provisioning;
using Unity;
using BelriVo.Core.Dependency;

namespace DRARINIX.GooglePlay
{
    public class AndroidInitializer : DRARINIX.Common.Droid.AndroidInitializer
    {
        private readonly Activity _activity;

        public AndroidInitializer(Activity activity) : base(activity)
        {
            _activity = activity;
        }

        public override void RegisterTypes(IUnityContainer container)
        {
            // Base types are registered first, and then this singleton is added, created once here
            // with the stored activity.
            base.RegisterTypes(container);
            container.RegisterSingletonInstance<IProvisioningFromExternalService>(
                new GooglePlayProvisioningFromExternalService_Android(_activity)
            );
        }
    }
}
