using System;
using System.Runtime.InteropServices;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// One attachment of a received message; the pointers are copies in unmanaged memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MImapAttachment
    {
        public IntPtr Name;
        public int NameLen;
        public int NameCharset;
        public int Type;
        public int SubType;
        public IntPtr DeviceName;
        public int DeviceNameLen;
        public int DeviceNameCharset;
        public long RealSize;
        public IntPtr ContentId;
        public int ContentIdLen;
        public bool IsInData;
        public IntPtr Location;
        public int LocationLen;
        public long SourceSize;
        public int Encoding;
        public IntPtr Data;
    }
}
