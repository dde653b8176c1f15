/*
 * Contract for Unicode Form C normalization and for measuring a string's UTF-8 byte size.
 */
namespace BelriVo.Core.Common.Utility
{
    public interface IStringUtil
    {
        string NormalizeAsFormC(string text);
        int GetUtf8Size(string text);
    }
}
