/*
 * Read-only flags: whether the storage, database and reduce-mail alerts were shown, and whether
 * two main-page groups are collapsed.
 */
namespace BelriVo.Core.Common.DataStore {
	public interface ISystemInfo {
		bool ShowedStorageShortageAlertDialog { get; }

		bool ShowedDatabaseShortageAlertDialog { get; }

		bool ShowedAlertDialogAboutShouldReduceMessage { get; }

		bool MainPageFilterGroupCollapsed { get; }

		bool MainPageLocalBoxGroupCollapsed { get; }
	}
}
