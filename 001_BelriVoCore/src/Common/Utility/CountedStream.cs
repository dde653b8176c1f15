using System.IO;

namespace BelriVo.Core.Common.Utility
{
    /// <summary>
    /// Passes everything through to the wrapped stream and counts the bytes written through it.
    /// </summary>
    public class CountedStream : Stream
    {
        readonly Stream _stream;

        public int WrittenCount { get; private set; }

        public CountedStream(Stream stream)
        {
            _stream = stream;
        }

        public override bool CanRead => _stream.CanRead;
        public override bool CanSeek => _stream.CanSeek;
        public override bool CanWrite => _stream.CanWrite;
        public override long Length => _stream.Length;

        public override long Position
        {
            get => _stream.Position;
            set => _stream.Position = value;
        }

        public override void Flush() => _stream.Flush();

        public override int Read(byte[] buffer, int offset, int count) => _stream.Read(buffer, offset, count);

        public override long Seek(long offset, SeekOrigin origin) => _stream.Seek(offset, origin);

        public override void SetLength(long value) => _stream.SetLength(value);

        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
            WrittenCount += count;
        }
    }
}
