/*
 * Converts HTML to plain text and plain text to HTML; one variant also linkifies.
 */
namespace BelriVo.Core {
	public interface IHtmlUtil {
		string ConvertHtmlToPlainText(string html);
		string ConvertPlainTextToHtml(string text);
		string ConvertPlainTextToHtmlWithLinkify(string text);
	}
}
