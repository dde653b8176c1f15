/*
 * Creates or updates the single system info record, which holds flags for alerts shown and
 * main-page groups collapsed. Each flag that is set in the SystemInfoContainer is written, and
 * each flag left null keeps its stored value. All writes happen in one write transaction on a
 * worker thread, and a SystemInfoData snapshot is returned after the commit.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data
{
    internal class UpdateSystemInfoDataTask
    {
        private SystemInfoContainer _systemInfoContainer { get; }

        public UpdateSystemInfoDataTask(SystemInfoContainer systemInfoContainer)
        {
            _systemInfoContainer = systemInfoContainer;
        }

        internal Task<SystemInfoData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                return Execute();
            });
        }

        internal SystemInfoData Execute()
        {
            var realmFactory = new DefaultRealmFactory();

            using (var realm = realmFactory.GetInstance())
            using (var realmTransaction = realm.BeginWrite())
            {
                // The first SystemInfoObject row is treated as the only record; when none exists,
                // a new one with default values is added inside this transaction.
                var systemInfoObject = realm.All<SystemInfoObject>().FirstOrDefault();
                if (systemInfoObject == null)
                {
                    systemInfoObject = new SystemInfoObject();
                    realm.Add(systemInfoObject, false);
                }

                // Each flag is written only when the container holds a value; for example, a
                // container with only MainPageFilterGroupCollapsed set to true changes that one
                // field.
                if (_systemInfoContainer.ShowedStorageShortageAlertDialog != null)
                {
                    systemInfoObject.ShowedStorageShortageAlertDialog =
                        _systemInfoContainer.ShowedStorageShortageAlertDialog.Value;
                }

                if (_systemInfoContainer.ShowedDatabaseShortageAlertDialog != null)
                {
                    systemInfoObject.ShowedDatabaseShortageAlertDialog =
                        _systemInfoContainer.ShowedDatabaseShortageAlertDialog.Value;
                }

                if (_systemInfoContainer.ShowedAlertDialogAboutShouldReduceMessage != null)
                {
                    systemInfoObject.ShowedAlertDialogAboutShouldReduceMessage =
                        _systemInfoContainer.ShowedAlertDialogAboutShouldReduceMessage.Value;
                }

                if (_systemInfoContainer.MainPageFilterGroupCollapsed != null)
                {
                    systemInfoObject.MainPageFilterGroupCollapsed =
                        _systemInfoContainer.MainPageFilterGroupCollapsed.Value;
                }

                if (_systemInfoContainer.MainPageLocalBoxGroupCollapsed != null)
                {
                    systemInfoObject.MainPageLocalBoxGroupCollapsed =
                        _systemInfoContainer.MainPageLocalBoxGroupCollapsed.Value;
                }

                // All flag changes and the possible row creation commit together here.
                realmTransaction.Commit();

                // The conversion runs before the Realm instance is disposed, so the returned data
                // can be used after the using block ends.
                return systemInfoObject.ToSystemInfoData();
            }
        }
    }
}
