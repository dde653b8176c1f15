namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// ポーリング設定
    /// </summary>
    public enum PollingSettingType
    {
        /// <summary>
        /// 有効
        /// </summary>
        Enable = 1,
        /// <summary>
        /// 無効
        /// </summary>
        Disable = 2,
        /// <summary>
        /// 設定内容を無視
        /// </summary>
        Ignore = 0,
        ENABLED = Enable,
        DISABLED = Disable,
        IGNORED = Ignore,
        Normal = Enable,
    }
}
