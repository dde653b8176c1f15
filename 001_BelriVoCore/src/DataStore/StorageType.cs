/*
 * Storage location choice. Internal is an alias for PHONE, value 0, which is also the default.
 */
namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 保存先がどちらにするか
    /// </summary>
    public enum StorageType
    {
        PHONE = 0,
        EXTERNAL = 1,
        InternalCacheDirectory = 2,
        Internal = PHONE,
    }
}
