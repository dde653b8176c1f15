using BelriVo.Core.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    /// <summary>
    /// Local implementation of ISystemInfo.
    /// </summary>
    public class LocalSystemInfo : ISystemInfo
    {
        private SystemInfoData _systemInfoData { get; }

        /// <summary>
        /// 指定した<see cref="SystemInfoData"/>のインスタンスを使用して、
        /// <see cref="LocalSystemInfo"/>のインスタンスを初期化します。
        /// </summary>
        /// <param name="data"><see cref="SystemInfoData"/>のインスタンスを指定します。</param>
        public LocalSystemInfo(SystemInfoData data) {
            _systemInfoData = data;
        }

        /// <summary>
        /// Gets whether the warning of insufficient storage capacity has been shown.
        /// </summary>
        public bool ShowedStorageShortageAlertDialog => _systemInfoData.ShowedStorageShortageAlertDialog ?? false;

        /// <summary>
        /// Gets whether the warning of insufficient database capacity has been shown.
        /// </summary>
        public bool ShowedDatabaseShortageAlertDialog => _systemInfoData.ShowedDatabaseShortageAlertDialog ?? false;
		
        /// <summary>
        /// Gets whether the warning dialog that recommends deleting messages has been shown.
        /// </summary>
        public bool ShowedAlertDialogAboutShouldReduceMessage => _systemInfoData.ShowedAlertDialogAboutShouldReduceMessage ?? false;

        /// <summary>
        /// Collapse status Get Filter Group.
        /// </summary>
        public bool MainPageFilterGroupCollapsed => _systemInfoData.MainPageFilterGroupCollapsed;

        /// <summary>
        /// Collapse status Get local box group.
        /// </summary>
        public bool MainPageLocalBoxGroupCollapsed => _systemInfoData.MainPageLocalBoxGroupCollapsed;
    }
}
