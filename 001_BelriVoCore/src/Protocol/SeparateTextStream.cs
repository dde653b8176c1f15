using System;
using System.IO;
using System.Text;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// A write-only stream that takes protocol text and hands it to Handler one piece at a time,
    /// cut at the separator; the separator itself is not passed on.
    /// </summary>
    public class SeparateTextStream : Stream
    {
        readonly string _separator;
        readonly StringBuilder _buffer = new StringBuilder();
        readonly Decoder _decoder = Encoding.UTF8.GetDecoder();

        public event Action<string> Handler;

        public SeparateTextStream(string separator)
        {
            _separator = separator;
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            var chars = new char[_decoder.GetCharCount(buffer, offset, count)];
            _decoder.GetChars(buffer, offset, count, chars, 0);
            _buffer.Append(chars);

            var text = _buffer.ToString();
            int index;
            while ((index = text.IndexOf(_separator, StringComparison.Ordinal)) >= 0)
            {
                Handler?.Invoke(text.Substring(0, index));
                text = text.Substring(index + _separator.Length);
            }
            _buffer.Clear().Append(text);
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
