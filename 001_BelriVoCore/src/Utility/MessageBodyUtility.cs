using System.Text.RegularExpressions;

namespace BelriVo.Core.Utility
{
    /// <summary>
    /// Prepares an HTML body for conversion to plain text.
    /// </summary>
    public static class MessageBodyUtility
    {
        static readonly Regex NonTextParts = new Regex(@"<!--.*?-->|<(head|style|script)\b[^>]*>.*?</\1\s*>",
            RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

        /// <summary>
        /// Removes comments and the head, style and script blocks, whose text is never shown.
        /// </summary>
        public static string StripHtmlBody(string html)
        {
            return string.IsNullOrEmpty(html) ? html : NonTextParts.Replace(html, string.Empty);
        }
    }
}
