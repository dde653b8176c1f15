namespace BelriVo.Core.Common.Files
{
    /// <summary>
    /// EULAのロード
    /// </summary>
    public interface IFileLoader
    {
        /// <summary>
        /// EULAのロード
        /// </summary>
        string LoadEulaHtml();

        /// <summary>
        /// オープンソースライセンスのロード
        /// </summary>
        string LoadOpenSourceLicenseText(OssLicenseType type = OssLicenseType.Common);

        /// <summary>
        /// アナリティクス情報説明のロード
        /// </summary>
        string LoadAnalyticsHtml();

        /// <summary>
        /// 広告識別子説明のロード
        /// </summary>
        string LoadAdIDHtml();
    }
}
