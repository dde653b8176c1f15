/*
 * Counts how many bytes a string takes in UTF-8, while the Form C normalization is left to
 * subclasses. Text that cannot be encoded, such as an unpaired surrogate, makes it throw.
 */
using System;
using System.Text;

namespace BelriVo.Core.Common.Utility
{
    public abstract class AbstractStringUtil : IStringUtil
    {
        public abstract string NormalizeAsFormC(string text);

        public int GetUtf8Size(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            try
            {
                return new UTF8Encoding(false, true).GetByteCount(text);
            }
            catch (EncoderFallbackException e)
            {
                // The rethrow adds the failing character index to the message and keeps the
                // original exception as the inner exception.
                throw new EncoderFallbackException("Unable to encode at index " + e.Index, e);
            }
        }
    }
}
