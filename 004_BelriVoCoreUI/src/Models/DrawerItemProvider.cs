/*
 * Builds the drawer's item groups as fresh data objects on each call. GetInitialDrawerItemGroups
 * returns the version group followed by the app-info group, and GetDrawerItemGroup rebuilds one
 * group by its id. Every builder is virtual, so a subclass can add or replace groups. Titles come
 * from AppResources, and the version value is resolved from the dependency container each time the
 * version group is built.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;

using Unity;

namespace BelriVo.Core.UI.Models
{
    public class DrawerItemProvider : IDrawerItemProvider
    {
        public const string VersionInfoGroupId = "VersionInfoGroup";
        public const string AppInfoGroupId = "AppInfoGroup";
        public const string AppVersionId = "AppVersion";
        public const string SettingId = "Setting";
        public const string EulaId = "Eula";
        public const string OpenSourceLicenseId = "OpenSourceLicense";
        public const string DebugSettingsId = "DebugSettings";

        /// <summary>
        /// Array order is the display order given to callers: version info first, then the app menu
        /// group.
        /// </summary>
        public virtual DrawerItemGroupInfo[] GetInitialDrawerItemGroups() =>
            new[]
            {
                GetVersionInfoGroup(),
                GetAppInfoGroup(),
            };

        public virtual DrawerItemGroupInfo GetDrawerItemGroup(string groupId)
        {
            // Only the two group ids above are recognized; any other id, including null, falls to
            // default and yields null.
            switch (groupId)
            {
                case VersionInfoGroupId:
                    return GetVersionInfoGroup();

                case AppInfoGroupId:
                    return GetAppInfoGroup();
                    
                default:
                    return null;
            }
        }

        protected virtual DrawerItemGroupInfo GetVersionInfoGroup()
        {
            // The null title makes DrawerItemGroupModel hide this group's header, and the
            // three-argument constructor sets the item's GroupId to VersionInfoGroupId.
            return new DrawerItemGroupInfo(VersionInfoGroupId, null, new[]
            {
                new DrawerItemInfo()
                {
                    Id = AppVersionId,
                    Title = AppResources.AppVersion,
                    Value = DependencyManager.Instance.Container.Resolve<IApplicationInformationUtil>().GetVersionName()
                },
            });
        }

        protected virtual DrawerItemGroupInfo GetAppInfoGroup() =>
            new DrawerItemGroupInfo(AppInfoGroupId, AppResources.Menu, new[]
            {
                new DrawerItemInfo()
                {
                    Id = SettingId,
                    Title = AppResources.Settings,
                    Icon = "slidemenu_ic_setting",
                },
                new DrawerItemInfo()
                {
                    Id = EulaId,
                    Title = AppResources.EULA,
                    Icon = "slidemenu_ic_legal",
                },
                new DrawerItemInfo()
                {
                    Id = OpenSourceLicenseId,
                    Title = AppResources.OpenSourceLicense,
                    Icon = "slidemenu_ic_oss",
                }
            });
    }
}
