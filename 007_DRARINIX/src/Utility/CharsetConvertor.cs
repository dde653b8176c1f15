using System.Text;

namespace DRARINIX.Utility
{
    /// <summary>
    /// Decodes Shift_JIS (code page 932) bytes; bytes that are not valid Shift_JIS are decoded
    /// with the given charset instead.
    /// </summary>
    public static class CharsetConvertor
    {
        public enum CharSet
        {
            UTF8,
            IBM850,
        }

        static CharsetConvertor()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static string ConvertToUTF8FromSJIS(byte[] bytes, CharSet fallback)
        {
            var sjis = Encoding.GetEncoding(932, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            try
            {
                return sjis.GetString(bytes);
            }
            catch (DecoderFallbackException)
            {
                return (fallback == CharSet.IBM850 ? Encoding.GetEncoding(850) : Encoding.UTF8).GetString(bytes);
            }
        }
    }
}
