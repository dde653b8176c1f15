/*
 * Wraps a SystemInfoContainer so its nullable flags can be read through ISystemInfoContainer, and
 * hands the same object back unchanged. Unlike LocalSystemInfo, a null flag is passed through as
 * null rather than turned into false.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    public class LocalSystemInfoContainer : ISystemInfoContainer
    {
        SystemInfoContainer _systemContainer { get; }
        public bool? ShowedStorageShortageAlertDialog => _systemContainer.ShowedStorageShortageAlertDialog;

        public bool? ShowedDatabaseShortageAlertDialog => _systemContainer.ShowedDatabaseShortageAlertDialog;

        public bool? ShowedAlertDialogAboutShouldReduceMessage => _systemContainer.ShowedAlertDialogAboutShouldReduceMessage;

        public bool? MainPageFilterGroupCollapsed  => _systemContainer.MainPageFilterGroupCollapsed;

        public bool? MainPageLocalBoxGroupCollapsed => _systemContainer.MainPageLocalBoxGroupCollapsed;

        public LocalSystemInfoContainer(SystemInfoContainer systemInfoContainer)
        {
            _systemContainer = systemInfoContainer;
        }

        /// <summary>
        /// Returns the wrapped instance itself, not a copy.
        /// </summary>
        public SystemInfoContainer ToSystemInfoContainer()
        {
            return _systemContainer;
        }
    }   
}
