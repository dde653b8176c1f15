using BelriVo.Core.Dependency;

namespace BelriVo.Core.Common.Utility
{
    public interface IStringUtil
    {
        /// <summary>
        /// Normalize text as Form C
        /// </summary>
        /// <param name="text">text.</param>
        string NormalizeAsFormC(string text);

        /// <summary>
        /// Counts UTF-8 bytes without a BOM; null or empty text gives 0.
        /// </summary>
        int GetUtf8Size(string text);
    }
}
