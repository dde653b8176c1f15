/*
 * The same flags as ISystemInfo, but nullable so each one can be left unset, plus conversion to
 * the SystemInfoContainer model.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore {
	public interface ISystemInfoContainer {
		bool? ShowedStorageShortageAlertDialog { get; }

		bool? ShowedDatabaseShortageAlertDialog { get; }

		bool? ShowedAlertDialogAboutShouldReduceMessage { get; }

		bool? MainPageFilterGroupCollapsed { get; }

		bool? MainPageLocalBoxGroupCollapsed { get; }

		SystemInfoContainer ToSystemInfoContainer();
	}
}
