namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 演算子のタイプ
    /// </summary>
    public enum OperateType
    {
        /// <summary>
        /// Every child condition must match.
        /// </summary>
        And,
        /// <summary>
        /// At least one child condition must match.
        /// </summary>
        Or,
    }
}
