/*
 * Converts an HTML string into plain text through one method.
 */
namespace BelriVo.Core.Data.Models
{
    public interface IHtmlUtilityProxy
    {
        string ConvertHtmlToPlainText(string html);
    }
}
