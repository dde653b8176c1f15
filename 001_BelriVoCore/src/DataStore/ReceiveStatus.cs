namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールの受信ステータス
    /// </summary>
    public enum ReceiveStatus
    {
        /// <summary>
        /// 未受信
        /// </summary>
        NOT_RECEIVED = 0,
        /// <summary>
        /// 受信成功
        /// </summary>
        RECEIVE_SUCCESS = 1,
        /// <summary>
        /// 受信失敗
        /// 次回通信時にリトライされる
        /// </summary>
        RECEIVE_FAIL = 2,
        /// <summary>
        /// 受信失敗
        /// リトライされない
        /// </summary>
        RECEIVE_FAIL_FATAL = 3,
        /// <summary>
        /// 受信中
        /// </summary>
        RECEIVING = 4
    }
}
