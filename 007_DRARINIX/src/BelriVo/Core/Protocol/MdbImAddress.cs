using System;
using System.Runtime.InteropServices;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// One address of a received message; the strings are copies in unmanaged memory that
    /// MImapMessageHolder frees.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MdbImAddress
    {
        public IntPtr Address;
        public int AddressLen;
        public int AddressCharset;
        public IntPtr NickName;
        public int NickNameLen;
        public int NickNameCharset;

        public MdbImAddress(IntPtr addrSpec, int addrSpecLen, int addrSpecCharset)
            : this(addrSpec, addrSpecLen, addrSpecCharset, IntPtr.Zero, 0, 0)
        {
        }

        public MdbImAddress(IntPtr addrSpec, int addrSpecLen, int addrSpecCharset,
                            IntPtr nickName, int nickNameLen, int nickNameCharset)
        {
            Address = MImap.CopyArea(addrSpec, addrSpecLen);
            AddressLen = addrSpecLen;
            AddressCharset = addrSpecCharset;
            NickName = MImap.CopyArea(nickName, nickNameLen);
            NickNameLen = nickNameLen;
            NickNameCharset = nickNameCharset;
        }
    }
}
