using System.Collections.Generic;
using System.Linq;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.UI.Models;
using DRARINIX.Common.Account;
using DRARINIX.Resources;
using DRARINIX.SideMenu;

namespace DRARINIX.Models
{
    /// <summary>
    /// Supplies the side menu groups: support links, mail settings and legal pages, plus the
    /// carrier's app links.
    /// </summary>
    public class DrarinixDrawerItemProvider : DrawerItemProvider
    {
        public const string SupportGroupId             = "SupportGroup";
        public const string VendorSpecificGroupId      = "VendorSpecificGroup";

        public const string AddressPortabilityMenuId   = "AddressPortabilityMenu";

        public const string IntroductionId             = "Introduction";
        public const string OperationGuideId           = "OperationGuide";
        public const string FaqId                      = "Faq";
        public const string LatestAppId                = "LatestApp";

        public const string AddressChangeAndFilterSettingId = "AddressChangeAndFilterSetting";
        public const string AddressPortabilityId            = "AddressPortability";
        public const string EmailInfoId                     = "EmailInfo";
        public const string SyncSettingId                   = "SyncSetting";
        public const string RedistributionId                = "Redistribution";
        
        DrawerItemGroupInfo VendorSpecificGroup;
        private readonly AccountManager _accountManager;
        
        public DrarinixDrawerItemProvider()
        {
            _accountManager = new AccountManager();
        }

        internal DrarinixDrawerItemProvider(AccountManager accountManager)
        {
            this._accountManager = accountManager;
        }

        /// <summary>
        /// VendorSpecificGroup stays null until InitializeVendorSpecificGroup runs, so before that
        /// the last array element is null.
        /// </summary>
        public override DrawerItemGroupInfo[] GetInitialDrawerItemGroups() => new[]
        {
            GetVersionInfoGroup(), GetSupportGroup(), GetAppInfoGroup(),
            VendorSpecificGroup
        };

        public override DrawerItemGroupInfo GetDrawerItemGroup(string groupId)
        {
            switch (groupId)
            {
                case SupportGroupId: return GetSupportGroup();
                // Returns the cached group, or null if InitializeVendorSpecificGroup has not run
                // yet.
                case VendorSpecificGroupId: return VendorSpecificGroup;
                default: return base.GetDrawerItemGroup(groupId);
            }
        }

        protected override DrawerItemGroupInfo GetAppInfoGroup()
        {
            var group = new List<DrawerItemInfo>
            {
                new DrawerItemInfo{Id=RedistributionId, Title = DrarinixResources.Redistribution, Icon = "slidemenu_ic_redistribution"},
                new DrawerItemInfo{Id="Setting", Title = DrarinixResources.EmailSettings, Icon = "slidemenu_ic_setting"},
                new DrawerItemInfo{Id=EmailInfoId, Title = DrarinixResources.EmailInfo, Icon = "slidemenu_ic_info"},
                new DrawerItemInfo{Id="Eula", Title = BelriVo.Core.UI.Resources.AppResources.EULA, Icon = "slidemenu_ic_legal"},
                new DrawerItemInfo{Id="OpenSourceLicense", Title = BelriVo.Core.UI.Resources.AppResources.OpenSourceLicense, Icon = "slidemenu_ic_oss"},
            };
            
            // Blocks synchronously on the async account check, so building this group waits for it
            // on the calling thread.
            var taskUtil = TaskUtil.GetResult(() => DrarinixAccountManager.HasAddressPortableAccountAsync(_accountManager));
            // An account being moved gets only the move menu entry at the top; the address, sync
            // and portability entries are left out.
            if (taskUtil)
            {
                group.Insert(0, new DrawerItemInfo{ Id = AddressPortabilityMenuId, Title = DrarinixResources.AddressPortabilityMenu, Icon = "sidemenu_ic_mailporta" });
            }
            else
            {
                // Inserted at 0 then 1, so the address entry comes first and sync second, ahead of
                // Redistribution.
                group.Insert(0, new DrawerItemInfo{Id=AddressChangeAndFilterSettingId, Title = DrarinixResources.AddressChangeAndFilterSetting, Icon = "slidemenu_ic_address"});
                group.Insert(1, new DrawerItemInfo{Id=SyncSettingId, Title = DrarinixResources.SyncSetting, Icon = "sidemenu_ic_sync"});
                // Appended after OpenSourceLicense, so it ends up last in the group (before the Debug build's item).
                group.Add(new DrawerItemInfo{Id=AddressPortabilityId, Title = DrarinixResources.AddressPortability, Icon = "sidemenu_ic_mailporta"});
            }
#if DEBUG
            // The Debug build's way into its debug pages: the group's last item.
            group.Add(new DrawerItemInfo{Id=DebugSettingsId, Title = DrarinixResources.DebugSettings});
#endif
            
            return new DrawerItemGroupInfo("AppInfoGroup", DrarinixResources.EmailMenu, group.ToArray());
        }

        protected DrawerItemGroupInfo GetSupportGroup()
        {
            return new DrawerItemGroupInfo(SupportGroupId, DrarinixResources.Support, new[]
            {
                new DrawerItemInfo{Id=IntroductionId, Title = DrarinixResources.Introduction, Icon = "slidemenu_ic_beginner"},
                new DrawerItemInfo{Id=OperationGuideId, Title = DrarinixResources.OperationGuide, Icon = "slidemenu_ic_guide"},
                new DrawerItemInfo{Id=FaqId, Title = DrarinixResources.Faq, Icon = "slidemenu_ic_faq"},
                new DrawerItemInfo{Id=LatestAppId, Title = DrarinixResources.LatestApp, Icon = "slidemenu_ic_appdl"},
            });
        }

        /// <summary>
        /// Replaces the cached vendor group on each call; items are wrapped in the order given, and
        /// an empty list yields an empty group.
        /// </summary>
        public void InitializeVendorSpecificGroup(IList<ISideMenuItem> items)
        {
            var group = new DrawerItemGroupInfo(VendorSpecificGroupId, DrarinixResources.AuApps);
            foreach (var item in items)
            {
                group.Items.Add(DrarinixDrawerItemInfo.Create(item));
            }

            VendorSpecificGroup = group;
        }

        /// <summary>
        /// Returns null when the vendor group is not set, no item has the id, or the match is not a
        /// DrarinixDrawerItemInfo.
        /// </summary>
        public ISideMenuItem FindSideMenuItem(string id)
        {
            // Calls Equals on each item's Id, so an item with a null Id throws.
            var item = VendorSpecificGroup?.Items
                .FirstOrDefault(arg => arg.Id.Equals(id));

            return (item as DrarinixDrawerItemInfo)?.SideMenuItem;
        }
        
    }
}
