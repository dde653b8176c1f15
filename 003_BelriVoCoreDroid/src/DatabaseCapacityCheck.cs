/*
 * Measures the database, optionally compacting it first, and maps its size state to user alerts.
 * The caution alert appears once until the size drops back to enough, and the stored
 * ShowedDatabaseShortageAlertDialog flag keeps track of this. The suspend alert is attempted on
 * every check.
 */
using Android.App;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.Droid
{
	public class DatabaseCapacityCheck
	{
		private readonly ulong CompactionLimitSize = 300 * 1024 * 1024; // 300MB
		private readonly ulong CompactionMarginSize = 100 * 1024 * 1024; // 100MB

		public async Task CheckDatabaseCapacityAsync(CommonDataStore store, FragmentManager manager, bool compaction)
		{
			var dbInfo = await GetDatabaseInfoAsync(store, compaction);
			var shortageState = DependencyManager.Instance.Container.Resolve<IDatabaseUtil>().GetDatabaseShortage(dbInfo);
			switch (shortageState)
			{
				// Clearing the flag lets the caution alert appear again the next time the database
				// grows into the caution range.
				case DatabaseShortageState.EnoughSize:
					var reset = new SystemInfoContainerBuilder().ShowedDatabaseShortageAlertDialog(false).Build();
					await store.UpdateSystemInfoDataAsync(reset);
					break;
				case DatabaseShortageState.CautionSize:
					var systemInfo = await store.GetSystemInfoDataAsync();
					if (!systemInfo.ShowedDatabaseShortageAlertDialog)
					{
						var show = ShowMessageDialog(manager, AppResources.DatabaseShortageAlertMessage);
						// The flag is only set when the dialog was really shown, so a check that
						// ran in the background leaves the alert pending.
						if (show)
						{
							var container = new SystemInfoContainerBuilder().ShowedDatabaseShortageAlertDialog(true).Build();
							await store.UpdateSystemInfoDataAsync(container);
						}
					}
					break;
				case DatabaseShortageState.SuspendSize:
					// No flag is used here, so this message is offered on every check while the
					// size stays in this range.
					ShowMessageDialog(manager, AppResources.DatabaseShortageMessage);
					break;
			}
		}

		internal virtual bool ShowMessageDialog(FragmentManager manager, string message)
		{
			return DatabaseAlertMessageDialogFragment.ShowMessageDialog(manager, message);
		}

		private async Task<bool> ForceCompactionAsync(CommonDataStore store)
		{
			return await store.DatabaseCompactionAsync();
		}

		private async Task<IDatabaseInformation> GetDatabaseInfoAsync(CommonDataStore store, bool compaction)
		{
			var info = await store.GetDatabaseInformationAsync();
			if (!compaction)
			{
				return info;
			}

			var result = await CompactionIfNeededAsync(store, info);
			if (result)
			{
				// The information is read again after a successful compaction so that the shortage
				// state reflects the smaller file.
				info = await store.GetDatabaseInformationAsync();
			}

			return info;
		}

		private async Task<bool> CompactionIfNeededAsync(CommonDataStore store, IDatabaseInformation info)
		{
			var result = false;
			var availableSize = GetStorageSize();
			// Compaction runs only above 300MB and when free space exceeds the size plus 100MB.
			// For example, a 350MB database needs more than 450MB free.
			if (info.Size > CompactionLimitSize && info.Size + CompactionMarginSize < availableSize)
			{
				result = await ForceCompactionAsync(store);
			}

			return result;
		}

		protected virtual ulong GetStorageSize()
		{
			var util = DependencyManager.Instance.Container.Resolve<IStorageUtil>();
			return util.AvailableDiskSpaceBytes(AndroidStorageTypeUtil.FromAndroidStorageType(AndroidStorageType.Internal));
		}
	}
}
