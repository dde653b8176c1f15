/*
 * A main page model with its own navigation-parameter creator. When an account update changes the
 * remove period days, it first writes a backup-info update stamped with the current time. It then
 * runs the base account-list update.
 */
using System;
using System.Linq;
using BelriVo.Core;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models;
using BelriVo.Core.Utility;
using DRARINIX.ViewModels;

namespace DRARINIX
{
    public class DrarinixMainPageModel : MainPageModel
    {
        protected override MainPageNavigationParametersCreator NavigationParametersCreator { get; set; }
            = new DrarinixMainPageNavigationParametersCreator();

        public DrarinixMainPageModel()
        {
        }

        internal DrarinixMainPageModel(
            AccountManager accountManager,
            IDataStoreMessagingCenter dataStoreMessagingCenter,
            IAccountMessagingCenter accountMessagingCenter)
            : base(
                accountManager,
                dataStoreMessagingCenter,
                accountMessagingCenter,
                null)
        {
        }

        protected override void UpdateAccountList(IAccount account)
        {
            // Synchronize the server removal period.
            var modelAndIndex = AccountList.Select((value, index) => new {value, index})
                .FirstOrDefault(arg => arg.value.AccountId == account?.AccountId);
            // The comparison must happen before base.UpdateAccountList runs, because it reads the
            // period held by the stored model. An account with no matching model, or with an
            // unchanged period, skips the backup update.
            if (modelAndIndex != null && AccountList[modelAndIndex.index].RemovePeriodDays != account.RemovePeriodDays)
            {
                // The local DateTime.Now is converted to Unix milliseconds and stored as
                // TargetLastUpdateDate. The async update is not awaited, so the base update runs
                // without waiting for the write.
                var date = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now);
                DataStore.UpdateBackupInfoAsync(new LocalBackupInfo(new BelriVo.Core.Data.BackupInfoData { TargetLastUpdateDate = date }));
            }

            base.UpdateAccountList(account);
        }
    }
}
