/*
 * Holds pointers to native memory blocks that must be released with Marshal.FreeHGlobal, some as
 * single pointers and some as lists, and frees all of them in one Dispose pass. The pass runs at
 * most once per instance. Single pointers are reset to IntPtr.Zero after freeing, and lists are
 * cleared. MImapFileOperation adds the file-name pointers it returns from CloseMediaFileAsync to
 * AttachementLocationList, so those pointers stay valid until this context is disposed.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace BelriVo.Core.Protocol
{
    public class MImapContext : IDisposable
    {
        /// <summary>
        /// Set on the first Dispose call, so later calls from user code or the finalizer return
        /// without freeing anything twice.
        /// </summary>
        private bool _diposed { get; set; } = false;

        internal IntPtr MD5 { get; set; } = IntPtr.Zero;
        internal IntPtr UnfetchedUid { get; set; } = IntPtr.Zero;
        /// <summary>
        /// Every entry is passed to FreeHGlobal on dispose, so only pointers from AllocHGlobal may
        /// be added here.
        /// </summary>
        internal List<IntPtr> ByteArrayList { get; } = new List<IntPtr>();

        internal IntPtr MyAddress { get; set; } = IntPtr.Zero;
        internal IntPtr Password { get; set; } = IntPtr.Zero;

        internal List<IntPtr> AttachementLocationList { get; } = new List<IntPtr>();
        internal List<IntPtr> CloseMediaFileNameList { get; } = new List<IntPtr>();

        public MImapContext() { }
        ~MImapContext()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Native memory is freed whatever the value of disposing, so the finalizer path also
        /// releases it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_diposed) { return; }
            // Set before any freeing, so a second call returns even if this one throws partway
            // through.
            _diposed = true;
            if (MD5 != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(MD5);
                MD5 = IntPtr.Zero;
            }
            if (UnfetchedUid != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(UnfetchedUid);
                UnfetchedUid = IntPtr.Zero;
            }
            foreach (IntPtr p in ByteArrayList)
            {
                Marshal.FreeHGlobal(p);
            }
            // Clearing the list after freeing keeps a stale pointer from being freed again if the
            // list is reused.
            ByteArrayList.Clear();
            if (MyAddress != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(MyAddress);
                MyAddress = IntPtr.Zero;
            }
            if (Password != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Password);
                Password = IntPtr.Zero;
            }

            foreach (IntPtr p in AttachementLocationList)
            {
                Marshal.FreeHGlobal(p);
            }
            AttachementLocationList.Clear();

            foreach (IntPtr p in CloseMediaFileNameList)
            {
                Marshal.FreeHGlobal(p);
            }
            CloseMediaFileNameList.Clear();
        }
    }
}
