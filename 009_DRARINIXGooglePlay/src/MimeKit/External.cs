// MimeKit.Utils.External: the served MimeKit lacks this hook; it routes the decoding of a code page through a registered converter.
using System;
using System.Collections.Concurrent;
using System.Text;

namespace MimeKit.Utils
{
    /// <summary>
    /// Registers converters that decode a code page instead of the built-in tables.
    /// </summary>
    public static class External
    {
        private static readonly ConverterEncodingProvider Provider = new ConverterEncodingProvider();

        static External()
        {
            // Registered before MimeKit and the code-pages provider are asked, the converter's encoding wins.
            Encoding.RegisterProvider(Provider);
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static void SetExternalConverter(int codepage, Func<byte[], char[]> converter)
        {
            Provider.Converters[codepage] = converter;
        }

        private class ConverterEncodingProvider : EncodingProvider
        {
            public readonly ConcurrentDictionary<int, Func<byte[], char[]>> Converters = new ConcurrentDictionary<int, Func<byte[], char[]>>();

            // Set while a converter runs, so that its own lookup of the code page reaches the code-pages provider.
            [ThreadStatic]
            internal static bool Converting;

            public override Encoding GetEncoding(int codepage)
            {
                if (Converting || !Converters.TryGetValue(codepage, out var converter))
                {
                    return null;
                }
                return new ConverterEncoding(CodePagesEncodingProvider.Instance.GetEncoding(codepage), converter);
            }

            public override Encoding GetEncoding(string name)
            {
                var inner = CodePagesEncodingProvider.Instance.GetEncoding(name);
                return inner == null ? null : GetEncoding(inner.CodePage);
            }
        }

        private class ConverterEncoding : Encoding
        {
            private readonly Encoding _inner;
            private readonly Func<byte[], char[]> _converter;

            public ConverterEncoding(Encoding inner, Func<byte[], char[]> converter) : base(inner.CodePage)
            {
                _inner = inner;
                _converter = converter;
            }

            public override string WebName => _inner.WebName;
            public override string EncodingName => _inner.EncodingName;
            public override string HeaderName => _inner.HeaderName;
            public override string BodyName => _inner.BodyName;
            public override bool IsSingleByte => _inner.IsSingleByte;

            private char[] Convert(byte[] bytes, int index, int count)
            {
                var input = new byte[count];
                Array.Copy(bytes, index, input, 0, count);
                ConverterEncodingProvider.Converting = true;
                try
                {
                    return _converter(input);
                }
                finally
                {
                    ConverterEncodingProvider.Converting = false;
                }
            }

            public override int GetCharCount(byte[] bytes, int index, int count) => Convert(bytes, index, count).Length;

            public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
            {
                var result = Convert(bytes, byteIndex, byteCount);
                Array.Copy(result, 0, chars, charIndex, result.Length);
                return result.Length;
            }

            public override string GetString(byte[] bytes, int index, int count) => new string(Convert(bytes, index, count));

            public override int GetMaxCharCount(int byteCount) => _inner.GetMaxCharCount(byteCount);

            public override int GetByteCount(char[] chars, int index, int count) => _inner.GetByteCount(chars, index, count);

            public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex) => _inner.GetBytes(chars, charIndex, charCount, bytes, byteIndex);

            public override int GetMaxByteCount(int charCount) => _inner.GetMaxByteCount(charCount);
        }
    }
}
