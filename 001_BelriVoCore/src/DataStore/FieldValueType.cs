namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 検索条件に設定される値のデータ型
    /// </summary>
    public enum FieldValueType
    {
        /// <summary>
        /// 二値値型
        /// </summary>
        BoolValue,

        /// <summary>
        /// 文字列型
        /// </summary>
        StringValue,

        /// <summary>
        /// 値無し
        /// </summary>
        NoValue,

        /// <summary>
        /// Integer value.
        /// </summary>
        IntValue,
    }
}
