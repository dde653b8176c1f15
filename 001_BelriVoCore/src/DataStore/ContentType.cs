namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メール本文に使用されているMIMEタイプ定の種別
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// テキスト - MIMEタイプ：Text/Plain
        /// </summary>
        TEXT_PLAIN,

        /// <summary>
        /// テキスト - MIMEタイプ：Text/HTML
        /// </summary>
        TEXT_HTML,

        /// <summary>
        /// ローカルには保持してはいけない内容タイプ
        /// </summary>
        OTHER,
        Html = TEXT_HTML,
        Plain = TEXT_PLAIN,
        TextPlain = TEXT_PLAIN,
    }
}
