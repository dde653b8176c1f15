using System;
using System.Runtime.InteropServices;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// The body of a received message; Text and Location are copies in unmanaged memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MImapBody
    {
        public IntPtr Text;
        public int TextLen;
        public bool IsBrokenTail;
        public IntPtr Location;
        public int LocationLen;
        public long SourceSize;
        public int Encoding;
        public int Charset;
        public bool IsHtml;

        public void SetParams(IntPtr text, int textLen, bool isBrokenTail, IntPtr location, int locationLen,
                              long sourceSize, int encoding, int charset)
        {
            Text = MImap.CopyArea(text, textLen);
            TextLen = textLen;
            IsBrokenTail = isBrokenTail;
            Location = MImap.CopyArea(location, locationLen);
            LocationLen = locationLen;
            SourceSize = sourceSize;
            Encoding = encoding;
            Charset = charset;
        }
    }
}
