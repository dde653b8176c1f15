/*
 * Whether to clear UIDs; All, Always, AlwaysClear and FlagAndUid are aliases of Clear.
 */
namespace BelriVo.Core.DataStore
{
    public enum ClearUidFlag
    {

        /// <summary>
        /// クリアする
        /// </summary>
        Clear,

        /// <summary>
        /// クリアしない
        /// </summary>
        NotClear,
        All = Clear,
        Always = Clear,
        AlwaysClear = Clear,
        FlagAndUid = Clear,
    }
}
