using System;
using System.Runtime.InteropServices;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// A received message as the native engine fills it through MImap's setters. It lives in
    /// unmanaged memory (see MImapMessageHolder), so the lists have a fixed capacity.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MImapMessage
    {
        public const int MaxAddressNum = 100;
        public const int MaxAttachmentNum = 100;

        public bool IsValidDate;
        public bool IsValidZone;
        public MImapDateTime DateTime;

        public bool IsHidden;
        public bool IsFreeMail;
        public bool IsSeen;
        public bool IsStructureIrregularity;
        public bool IsBroken;

        public bool IsRemote;
        public long RemoteUid;

        public MdbImAddress From;
        public MdbImAddress ReplyTo;

        public int ToAddressNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxAddressNum)]
        public MdbImAddress[] ToAddresses;
        public int CcAddressNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxAddressNum)]
        public MdbImAddress[] CcAddresses;
        public int BccAddressNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxAddressNum)]
        public MdbImAddress[] BccAddresses;

        public IntPtr Subject;
        public int SubjectLen;
        public int SubjectCharset;

        public MImapBody Body;

        public int AttachmentNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxAttachmentNum)]
        public MImapAttachment[] Attachments;
        public IntPtr AttachmentData;
        public int AttachmentDataLen;

        public void AddToAddress(MdbImAddress address)
        {
            ToAddresses = Add(ToAddresses, ref ToAddressNum, address, MaxAddressNum);
        }

        public void AddCcAddress(MdbImAddress address)
        {
            CcAddresses = Add(CcAddresses, ref CcAddressNum, address, MaxAddressNum);
        }

        public void AddBccAddress(MdbImAddress address)
        {
            BccAddresses = Add(BccAddresses, ref BccAddressNum, address, MaxAddressNum);
        }

        public void AddAttachment(MImapAttachment attachment)
        {
            Attachments = Add(Attachments, ref AttachmentNum, attachment, MaxAttachmentNum);
        }

        /// <summary>
        /// Past the capacity the entry is not kept.
        /// </summary>
        private static T[] Add<T>(T[] items, ref int num, T item, int capacity)
        {
            items = items ?? new T[capacity];
            if (num < capacity)
            {
                items[num++] = item;
            }
            return items;
        }
    }
}
