/*
 * Builds a system-info container by setting flags directly on one SystemInfoContainer created in
 * the constructor. Each setter returns this as ISystemInfoContainerBuilder so calls can chain.
 * Build wraps that container object in a LocalSystemInfoContainer.
 */
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore
{
    public class SystemInfoContainerBuilder : ISystemInfoContainerBuilder
    {
        /// <summary>
        /// Created once per builder; any flag that is never set keeps whatever default
        /// SystemInfoContainer gives it.
        /// </summary>
        private SystemInfoContainer _systemInfoContainer { get; }

        public SystemInfoContainerBuilder()
        {
            _systemInfoContainer = new SystemInfoContainer();
        }

        /// <summary>
        /// Stores the value as given; calling it again overwrites the earlier value.
        /// </summary>
        public ISystemInfoContainerBuilder ShowedStorageShortageAlertDialog(bool value)
        {
            _systemInfoContainer.ShowedStorageShortageAlertDialog = value;
            return this;
        }

        public ISystemInfoContainerBuilder ShowedDatabaseShortageAlertDialog(bool value)
        {
            _systemInfoContainer.ShowedDatabaseShortageAlertDialog = value;
            return this;
        }

        public ISystemInfoContainerBuilder ShowedAlertDialogAboutShouldReduceMessage(bool value)
        {
            _systemInfoContainer.ShowedAlertDialogAboutShouldReduceMessage = value;
            return this;
        }
        public ISystemInfoContainerBuilder MainPageFilterGroupCollapsed(bool value)
        {
            _systemInfoContainer.MainPageFilterGroupCollapsed = value;
            return this;
        }
        public ISystemInfoContainerBuilder MainPageLocalBoxGroupCollapsed(bool value)
        {
            _systemInfoContainer.MainPageLocalBoxGroupCollapsed = value;
            return this;
        }

        /// <summary>
        /// Every call passes the same container object, so repeated Build calls share it.
        /// </summary>
        public ISystemInfoContainer Build()
        {
            return new LocalSystemInfoContainer(_systemInfoContainer);
        }
    }
}
