/*
 * Builds the quoted text for a reply. Content type OTHER gives an empty string before any body is
 * fetched. HTML bodies are stripped and converted to plain text. Any non-empty result has each
 * line prefixed with '>'.
 */
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Utility;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.UI.Models.MailComposer
{
    public static class AddQuoteToReplyBody
    {
        public static async Task<string> GetReplyBodyAsync(IComposerMessageHolder messageHolder)
        {
            if (ContentType.OTHER == messageHolder.CachedMessage.ContentType)
            {
                return "";
            }

            var body = await messageHolder.GetBodyAsync();

            if (ContentType.TEXT_HTML == messageHolder.CachedMessage.ContentType && !string.IsNullOrEmpty(body))
            {
                var normalizedHtml = MessageBodyUtility.StripHtmlBody(body);
                body = DependencyManager.Instance.Container.Resolve<IHtmlUtil>().ConvertHtmlToPlainText(normalizedHtml);
            }

            if (string.IsNullOrEmpty(body))
            {
                return "";
            }

            // Example: "a\nb" becomes "a\n>b" here, then "\n\n\n>a\n>b" after the next line, which
            // puts blank lines above the quote and marks its first line.
            body = body.Replace("\n", "\n>");
            body = "\n\n\n>" + body;

            return body;
        }
    }
}
