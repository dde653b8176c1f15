/*
 * Owns the native memory behind IMAP message data. NewReceiptObject points to an MImapMessage
 * structure in HGlobal memory. On dispose, a managed copy of that structure is read to find its
 * nested pointers, FreeMessage frees them, and then the structure itself is destroyed and freed.
 * The lists hold further HGlobal blocks, and each entry is destroyed and freed once before its
 * list is cleared. Dispose runs once per instance, from user code or the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using BelriVo.Core.Data;

namespace BelriVo.Core.Protocol
{
    class MImapMessageHolder : IDisposable
    {
        /// <summary>
        /// Must point to memory laid out as an MImapMessage from AllocHGlobal, since Dispose reads
        /// it with PtrToStructure and frees it with FreeHGlobal.
        /// </summary>
        internal IntPtr NewReceiptObject { get; set; } = IntPtr.Zero;


        internal List<IntPtr> FromAddressList { get; set; } = new List<IntPtr>();
        internal List<IntPtr> SubjectList { get; set; } = new List<IntPtr>();
        internal List<IntPtr> BodyList { get; set; } = new List<IntPtr>();
        internal List<IntPtr> BodyLocationList { get; set; } = new List<IntPtr>();
        internal List<IntPtr> AttachmentDataList { get; set; } = new List<IntPtr>();
        internal List<IntPtr> AttachementFileNameList { get; } = new List<IntPtr>();
        internal List<IntPtr> AttachementDeviceFileNameList { get; } = new List<IntPtr>();
        internal List<IntPtr> ContentIdList { get; } = new List<IntPtr>();
        internal List<IntPtr> AttachementLocationList { get; } = new List<IntPtr>();

        /// <summary>
        /// Not touched by Dispose; only the pointers in NewReceiptObject and the lists are freed.
        /// </summary>
        public MImapMessage CurrentMessage { get; set; }

        private bool _disposed { get; set; } = false;

        public MImapMessageHolder()
        {
        }
        /// <summary>
        /// Returns a managed copy of the structure, so changes made to the result are not written
        /// back to native memory.
        /// </summary>
        internal MImapMessage GetMImapMessage(IntPtr ptr)
        {
            var ret = typeof(MImapMessage);
            return (MImapMessage)Marshal.PtrToStructure(ptr, ret);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void FreeAddress(MdbImAddress address)
        {
            if (address.Address != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(address.Address);
                Marshal.FreeHGlobal(address.Address);
                address.Address = IntPtr.Zero;
            }
            if (address.NickName != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(address.NickName);
                Marshal.FreeHGlobal(address.NickName);
                address.NickName = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Frees each of the five non-zero pointers. Data is destroyed as an AttachmentData, so
        /// fields marshaled by that layout are released before the block itself is freed.
        /// </summary>
        private void FreeAttachment(MImapAttachment attachment)
        {
            if (attachment.Name != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(attachment.Name);
                Marshal.FreeHGlobal(attachment.Name);
                attachment.Name = IntPtr.Zero;
            }
            if (attachment.DeviceName != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(attachment.DeviceName);
                Marshal.FreeHGlobal(attachment.DeviceName);
                attachment.DeviceName = IntPtr.Zero;
            }
            if (attachment.ContentId != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(attachment.ContentId);
                Marshal.FreeHGlobal(attachment.ContentId);
                attachment.ContentId = IntPtr.Zero;
            }
            if (attachment.Location != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(attachment.Location);
                Marshal.FreeHGlobal(attachment.Location);
                attachment.Location = IntPtr.Zero;
            }
            if (attachment.Data != IntPtr.Zero)
            {
                Marshal.DestroyStructure<AttachmentData>(attachment.Data);
                Marshal.FreeHGlobal(attachment.Data);
                attachment.Data = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Frees From and ReplyTo, then one address per counted entry, so ToAddressNum 2 frees
        /// ToAddresses[0] and [1]. Each array must hold at least as many entries as its count. The
        /// counts and pointers are zeroed only on the managed copy passed in, which Dispose
        /// discards.
        /// </summary>
        private void FreeMessage(MImapMessage message)
        {
            FreeAddress(message.From);
            FreeAddress(message.ReplyTo);
            for (int i = 0; i < message.ToAddressNum; i++)
            {
                FreeAddress(message.ToAddresses[i]);
            }
            message.ToAddressNum = 0;
            for (int i = 0; i < message.CcAddressNum; i++)
            {
                FreeAddress(message.CcAddresses[i]);
            }
            message.CcAddressNum = 0;
            for (int i = 0; i < message.BccAddressNum; i++)
            {
                FreeAddress(message.BccAddresses[i]);
            }
            message.BccAddressNum = 0;
            if (message.Subject != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(message.Subject);
                Marshal.FreeHGlobal(message.Subject);
                message.Subject = IntPtr.Zero;
            }
            if (message.Body.Text != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(message.Body.Text);
                Marshal.FreeHGlobal(message.Body.Text);
            }
            if (message.Body.Location != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(message.Body.Location);
                Marshal.FreeHGlobal(message.Body.Location);
            }
            // The body pointers are cleared on a local copy, which is then assigned back to
            // message.Body.
            MImapBody body = message.Body;
            body.Text = IntPtr.Zero;
            body.Location = IntPtr.Zero;
            message.Body = body;
            // AttachmentNum bounds the loop, so Attachments must hold at least that many entries.
            for (int i = 0; i < message.AttachmentNum; i++)
            {
                FreeAttachment(message.Attachments[i]);
            }
            message.AttachmentNum = 0;
            if (message.AttachmentData != IntPtr.Zero)
            {
                Marshal.DestroyStructure<IntPtr>(message.AttachmentData);
                Marshal.FreeHGlobal(message.AttachmentData);
                message.AttachmentData = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Frees native memory whatever the value of disposing, so the finalizer path releases it
        /// too.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
            this._disposed = true;
            if (this.NewReceiptObject != IntPtr.Zero)
            {
                // The nested pointers are read from a copy before the outer block is freed,
                // because reading them afterwards would touch released memory.
                var tempMessage = this.GetMImapMessage(this.NewReceiptObject);
                this.FreeMessage(tempMessage);
                // Releases the marshaler-owned fields of the MImapMessage layout, then the block
                // itself; the pointer is zeroed so nothing frees it again.
                Marshal.DestroyStructure<MImapMessage>(this.NewReceiptObject);
                Marshal.FreeHGlobal(this.NewReceiptObject);
                this.NewReceiptObject = IntPtr.Zero;
            }

            // Each list entry is destroyed and freed once, and the list is cleared so a stale
            // pointer is not freed again.
            foreach (IntPtr p in this.BodyLocationList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.BodyLocationList.Clear();

            foreach (IntPtr p in this.FromAddressList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.FromAddressList.Clear();

            foreach (IntPtr p in this.SubjectList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.SubjectList.Clear();

            foreach (IntPtr p in this.BodyList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.BodyList.Clear();

            foreach (IntPtr p in this.AttachmentDataList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.AttachmentDataList.Clear();

            foreach (IntPtr p in this.AttachementFileNameList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.AttachementFileNameList.Clear();

            foreach (IntPtr p in this.AttachementDeviceFileNameList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.AttachementDeviceFileNameList.Clear();

            foreach (IntPtr p in this.ContentIdList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.ContentIdList.Clear();

            foreach (IntPtr p in this.AttachementLocationList)
            {
                Marshal.DestroyStructure<IntPtr>(p);
                Marshal.FreeHGlobal(p);
            }
            this.AttachementLocationList.Clear();
        }
        /// <summary>
        /// Calls Dispose(false) when the holder is finalized without a Dispose call, so native
        /// memory is still released.
        /// </summary>
        ~MImapMessageHolder()
        {
            this.Dispose(false);
        }
    }
}
