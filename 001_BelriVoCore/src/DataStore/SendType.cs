/*
 * default(SendType) is SEND_TYPE_RETRY, not SEND_TYPE_NONE, because NONE is -1.
 */
namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 送信用のタイプ分け
    /// </summary>
    public enum SendType
    {
        SEND_TYPE_NONE = -1,
        SEND_TYPE_RETRY= 0,
        SEND_TYPE_DELETE = 1
    }
}
