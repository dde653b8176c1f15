/*
 * Extends the shared drawer model with a vendor-specific side menu group and an introduction
 * badge. Opening the drawer reloads the side menu items from the side menu service into the item
 * provider and records the opening. Closing it saves whether the introduction has been seen and
 * lets the service refresh unread notifications. The seen flag lives in settings data and sets the
 * Introduction item's count. DistributeMessagesAsync works on the primary account's inbox folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models;
using DRARINIX.Common.Account;
using DRARINIX.SideMenu;

namespace DRARINIX.Models
{
    public class DrawerPageModel : BelriVo.Core.UI.Models.DrawerPageModel
    {
        private readonly ISideMenuService _sideMenuService;

        /// <summary>
        /// The public constructor creates its own CommonDataStore; the internal one takes a store
        /// from the caller.
        /// </summary>
        public DrawerPageModel(IDrawerItemProvider drawerItemProvider, ISideMenuService sideMenuService) : this(new CommonDataStore(), drawerItemProvider, sideMenuService)
        {
        }

        internal DrawerPageModel(CommonDataStore dataStore, IDrawerItemProvider drawerItemProvider, ISideMenuService sideMenuService) : base(dataStore, drawerItemProvider)
        {
            _sideMenuService = sideMenuService;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            var path = await this.DataStore.GetSettingsDataAsync();
            // A flag of true gives the Introduction item a count of 0; false or an unset flag
            // gives 1.
            UpdateNotificationCount("Introduction", path.IsShowedIntroduction == true ? 0 : 1);
        }

        public override async void OnPresentedChanged(bool isPresented)
        {
            if (isPresented)
            {
                await this.ReloadDrawerItems();

                _sideMenuService.TrackSideMenuOpenedEvent();

                var settings = await this.DataStore.GetSettingsDataAsync();

                var containerBuilder = this.DataStore.GetSettingContainerBuilder();

                //In initial state. Save flag of no-display for refresh.
                if (settings.IsShowedIntroduction == null)
                {
                    var settingContainer = containerBuilder
                        .IsShowedIntroduction(false)
                        .Build();

                    await this.DataStore.UpdateSettingsDataAsync(settingContainer);
                }
            }
            else
            {
                // Closing saves the flag as true only when the Introduction item exists and its
                // count is 0. For a missing item, null is compared with 0 and false is saved.
                var itemModel = this.FindDrawerItemModel("Introduction");
                var settingContainer = this.DataStore.GetSettingContainerBuilder()
                    .IsShowedIntroduction(itemModel?.NotificationCount.Value == 0)
                    .Build();

                await this.DataStore.UpdateSettingsDataAsync(settingContainer);

                _sideMenuService.SideMenuClosed?.Invoke();
                _sideMenuService.LoadUnreadNotificationOnClose();
            }
        }

        public override async Task ReloadDrawerItems()
        {
            // The loaded list is handed to the provider only when the provider is a
            // DrarinixDrawerItemProvider; the group is refreshed either way.
            IList<ISideMenuItem> sideMenuItems = await _sideMenuService.LoadListAsync();

            (this.DrawerItemProvider as DrarinixDrawerItemProvider)?.InitializeVendorSpecificGroup(sideMenuItems);

            this.RefreshDrawerItemGroup("VendorSpecificGroup");
        }

        private ISideMenuItem ResolveSideMenuItemInstance(DrawerItemModel itemModel)
        {
            // Returns null when the provider is another type or has no item with this model's id.
            var sideMenuItem = (this.DrawerItemProvider as DrarinixDrawerItemProvider)?.FindSideMenuItem(itemModel.Id.Value);
            return sideMenuItem;
        }

        public bool ActSideMenuItem(DrawerItemModel itemModel)
        {
            var sideMenuItem = ResolveSideMenuItemInstance(itemModel);
            if (sideMenuItem == null)
            {
                return false;
            }
            // LaunchApp returns the item to show afterwards, and the drawer entry is refreshed
            // from it.
            sideMenuItem = _sideMenuService.LaunchApp(sideMenuItem);
            itemModel.UpdateItem(sideMenuItem);
            return true;
        }

        public override async Task DistributeMessagesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var account = await DrarinixAccountManager.GetPrimaryAccountAsync(new BelriVo.Core.AccountManager());
            // Only the primary account's Inbox and ActiveSyncInbox folders are passed on for
            // distribution.
            var targetFolderIds = (await this.DataStore.GetFolderListAsync(account))
                    .Where(f => f.FolderType == FolderType.ActiveSyncInbox || f.FolderType == FolderType.Inbox)
                    .Select(f => f.FolderId)
                    .ToList();

            await DataStore.DistributeFolderAsync(account, targetFolderIds, 100, cancellationToken);
        }
    }

    static class DrawerItemModelExtension
    {
        public static void UpdateItem(this DrawerItemModel itemModel, ISideMenuItem sideMenuItem)
        {
            // Copies the icon, title, description and count from the info built for the side menu
            // item onto the bound values.
            var info = DrarinixDrawerItemInfo.Create(sideMenuItem);

            itemModel.Icon.Value = info.Icon;
            itemModel.Title.Value = info.Title;
            itemModel.Description.Value = info.Description;
            itemModel.NotificationCount.Value = info.NotificationCount;
        }
    }
}
