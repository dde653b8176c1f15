/*
 * Filter update reasons, each pinned to a fixed integer from 0 to 2.
 */
namespace BelriVo.Core.Data
{
    /// <summary>
    /// フィルター更新の理由
    /// </summary>
    enum FilterUpdateReason
    {
        Read = 0,
        Flag = 1,
        Body = 2,
    }
}
