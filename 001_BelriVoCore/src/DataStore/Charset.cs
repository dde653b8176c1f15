namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールに使用されているCharsetの種別
    /// </summary>
    public enum Charset
    {
        /// <summary>
        /// ISO-2022-JP
        /// </summary>
        ISO_2022_JP,

        /// <summary>
        /// UTF-8
        /// </summary>
        UTF_8,

        /// <summary>
        /// EUC-JP
        /// </summary>
        EUC_JP,

        /// <summary>
        /// Shift JIS
        /// </summary>
        SHIFT_JIS,

        /// <summary>
        /// ASCII
        /// </summary>
        ASCII,

        /// <summary>
        /// 内部エンジンが対応していないCharset
        /// </summary>
        OTHER,
        UNKNOWN = OTHER,
        US_ASCII = ASCII,
        Utf8 = UTF_8,
    }
}
