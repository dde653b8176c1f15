namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールの配信確認区分を表す
    /// </summary>
    public enum DeliveryStatus
    {
        /// <summary>
        /// 送達確認不要
        /// </summary>
        DONOT_CONFIRM_DELIVERY,

        /// <summary>
        /// 配信確認中
        /// </summary>
        SENDING,

        /// <summary>
        /// 送達確認済み
        /// </summary>
        DELIVERED
    }
}
