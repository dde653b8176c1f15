namespace BelriVo.Core.UI.Dependency
{
    /// <summary>
    /// フィルター表示情報リゾルバーのインターフェースです。
    /// </summary>
    public interface IFilterDisplayResolver
    {
        /// <summary>
        /// 適切な表示名を返します。
        /// </summary>
        /// <param name="filter">振り分け条件</param>
        /// <returns>振り分け条件に対応する表示名。</returns>
        string GetDisplayName(IFilter filter);

        /// <summary>
        /// 定義済みの振り分け条件かどうかを返します。
        /// </summary>
        /// <param name="filter">振り分け条件</param>
        /// <returns>定義済みの振り分け条件かどうか。</returns>
        bool IsDefaultFilter(IFilter filter);

        /// <summary>
        /// 定義済みフィルタ順番キーを返します。
        /// </summary>
        /// <param name="filter">定義済みフィルタ情報。</param>
        /// <returns>定義済みフィルタ順番キー。</returns>
        int GetDefaultFilterOrderKey(IFilter filter);
    }
}
