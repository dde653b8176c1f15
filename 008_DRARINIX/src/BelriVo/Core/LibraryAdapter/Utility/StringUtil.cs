/*
 * Composes text into Unicode Normalization Form C, so a base letter followed by a combining mark
 * becomes one code point; null passes through.
 */
using System.Text;
using BelriVo.Core.Common.Utility;

namespace BelriVo.Core.LibraryAdapter.Utility
{
    public class StringUtil : AbstractStringUtil
    {
        public override string NormalizeAsFormC(string text)
        {
            if (text == null)
                return null;

            return text.Normalize(NormalizationForm.FormC);
        }
    }
}
