namespace BelriVo.Core.Common.Files
{
    /// <summary>
    /// ライセンスファイルの種類
    /// </summary>
    public enum OssLicenseType
    {
        /// <summary>
        /// すべてのプラットフォームで共通のライセンス
        /// </summary>
        Common,

        /// <summary>
        /// プラットフォーム固有のライセンス
        /// </summary>
        Vendor
    }
}
