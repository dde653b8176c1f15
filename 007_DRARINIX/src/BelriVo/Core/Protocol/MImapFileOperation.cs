/*
 * Maps the integer file descriptors used by callers that pass raw pointers onto .NET streams. The
 * open and create methods wrap a stream in a FileDescripter, store it in a list and return its
 * index plus one. Read, write and close subtract one to find the entry again. Closing the last
 * entry removes it; closing any other entry only flags it deleted, so the numbers of the other
 * open files stay the same, and the next registration reuses the first flagged slot. File names
 * arrive as UTF-8 bytes behind a pointer with an explicit length, and most failures are returned
 * as -1 instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Protocol
{
    public class MImapFileOperation : IMImapFileOperationInterface, IDisposable
    {

        /// <summary>
        /// One slot in the descriptor table; IsDeleted marks a closed slot that
        /// RegisterFileDescripter may reuse.
        /// </summary>
        private class FileDescripter
        {
            public string FileName { get; }
            public Stream Stream { get; set; }
            public bool IsDeleted { get; set; }

            public FileDescripter(string inPath, Stream inStreams)
            {
                this.FileName = inPath;
                this.Stream = inStreams;
            }

            /// <summary>
            /// This lowercase method does not override Object.Equals, so List lookups do not call
            /// it; the cast throws InvalidCastException when obj is not a FileDescripter.
            /// </summary>
            public bool equals(object obj)
            {
                FileDescripter fd = (FileDescripter)obj;
                if (fd.FileName.Equals(this.FileName) && fd.Stream.Equals(this.Stream))
                {
                    return true;
                }
                return false;
            }
        }

        private static string AttachmentIdPrefix { get; } = "Attachments";

        private string attachDir;

        private List<FileDescripter> FileDescripterList { get; }
        /// <summary>
        /// All four error codes are -1, so the return value alone does not show which operation
        /// failed.
        /// </summary>
        private static readonly int APP_ERROR_MEDIA_WRITE_GENERIC = -1;
        private static readonly int APP_ERROR_MEDIA_READ_GENERIC = -1;
        private static readonly int APP_ERROR_MEDIA_CREATE_GENERIC = -1;
        private static readonly int APP_ERROR_MEDIA_OPEN_GENERIC = -1;

        /// <summary>
        /// These values match the literal 0 and 1 cases in OpenMediaFileAsync's mode switch.
        /// </summary>
        public const int APP_MEDIA_STREAM_READ = 0;
        public const int APP_MEDIA_STREAM_WRITE = 1;

        public enum Purpose {
            SEND_MESSAGE,
            RECEIVE_MESSAGE,
            EXPORT_MESSAGE,
            IMPORT_MESSAGE,
        }
        private StorageType StorageTypeValue;
        private Purpose PurposeValue;

        private MImapContext Context { get; } = new MImapContext();
        private CommonDataStore _store { get; }

        /// <summary>
        /// Supplies a new CommonDataStore when the caller gives none.
        /// </summary>
        public MImapFileOperation(Purpose inPurpose, StorageType inStorageType) : this(inPurpose, inStorageType, new CommonDataStore()) { }
        public MImapFileOperation(Purpose inPurpose, StorageType inStorageType, CommonDataStore store)
        {
            this.FileDescripterList = new List<FileDescripter>();

            switch (this.StorageTypeValue)
            {
                case StorageType.InternalCacheDirectory:
                    attachDir = "";
                    break;
                default:
                    attachDir = "Attach";
                    break;
            }
            StorageTypeValue = inStorageType;
            PurposeValue = inPurpose;
            _store = store;
        }
        private string TAG = "MImapFileOperation";
        private bool _disposed { get; set; } = false;
        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Streams and the context are released only on the disposing path. On the finalizer path
        /// they are left to their own finalizers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (disposing)
            {
                lock (this)
                {
                    foreach(FileDescripter fd in this.FileDescripterList)
                    {
                        fd.Stream?.Dispose();
                        fd.Stream = null;
                    }
                }
                // Frees the native name pointers handed out by CloseMediaFileAsync, so they must
                // not be used after this point.
                this.Context.Dispose();
            }
        }
        ~MImapFileOperation()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Returns -1 for InternalCacheDirectory storage; TargetExists already returns false for
        /// it, so the second check repeats the first. Otherwise it opens a read stream for mode 0
        /// or a write stream for mode 1 and returns a 1-based descriptor. On an empty table the
        /// first open returns 1.
        /// </summary>
        public async Task<int> OpenMediaFileAsync(int mode, IntPtr deviceNamePtr, int deviceNameLen)
        {
            if (!this.TargetExists(this.StorageTypeValue))
            {
                return APP_ERROR_MEDIA_OPEN_GENERIC;
            }
            if (this.StorageTypeValue == StorageType.InternalCacheDirectory)
            {
                return APP_ERROR_MEDIA_OPEN_GENERIC;
            }
            // Exactly deviceNameLen bytes are copied and decoded as UTF-8, so the name needs no
            // terminator.
            var devNameBytes = new byte[deviceNameLen];
            Marshal.Copy(deviceNamePtr, devNameBytes, 0, deviceNameLen);
            var deviceName = Encoding.UTF8.GetString(devNameBytes, 0, deviceNameLen);

            try
            {
                Stream stream;
                switch (mode)
                {
                    case 0:
                        stream = await LocalStorage.GetReadableStreamAsync(deviceName);
                        break;
                    case 1:
                        stream = await LocalStorage.GetWritableStreamAsync(deviceName);
                        break;
                    default:
                        return APP_ERROR_MEDIA_OPEN_GENERIC;
                }
                var fd = new FileDescripter(deviceName, stream);
                return RegisterFileDescripter(fd);
            }
            catch (Exception)
            {
                //Do nothing
            }

            // Reached when LocalStorage throws; the failure is returned as -1 instead of an
            // exception.
            return APP_ERROR_MEDIA_OPEN_GENERIC;
        }

        /// <summary>
        /// The descriptor is 1-based, so desc 2 selects list index 1. With three open entries,
        /// closing desc 2 flags index 1 deleted and keeps desc 3 valid; closing desc 3 then removes
        /// index 2 and leaves two entries. With abort set, the file is also deleted. Either way the
        /// name is returned as a native pointer built by MImap.ToIntPtr, which also receives
        /// outDeviceNameLen.
        /// </summary>
        public async Task<IntPtr> CloseMediaFileAsync(int desc, bool abort, IntPtr outDeviceNameLen)
        {
            desc -= 1;
            FileDescripter fd;
            try
            {
                fd = this.FileDescripterList.ElementAt(desc);
                if(fd.Stream != null)
                {
                    fd.Stream.Dispose();
                    fd.Stream = null;
                }
            }
            catch (Exception)
            {
                // An out-of-range descriptor makes ElementAt throw and returns IntPtr.Zero;
                // nothing is changed in that case.
                return IntPtr.Zero;
            }
            string dfname = fd.FileName;
            // Only the last entry can be removed without shifting the indexes, and so the
            // descriptors, of the entries after it.
            if (desc == (this.FileDescripterList.Count - 1))
            {
                this.FileDescripterList.RemoveAt(desc);
            }
            else
            {
                this.FileDescripterList[desc].IsDeleted = true;
            }

            if (abort)
            {
                try
                {
                    // A failed delete is ignored, and the name pointer is still returned.
                    await LocalStorage.DeleteFileAsync(dfname);
                }
                catch (Exception)
                {
                    // Do Nothing
                }
            }

            IntPtr ret = MImap.ToIntPtr(dfname, outDeviceNameLen);
            // Kept in the context so the pointer stays valid for the caller and is freed when this
            // object is disposed.
            this.Context.AttachementLocationList.Add(ret);
            return ret;
        }

        /// <summary>
        /// Resolves IStorageUtil from the Unity container and joins its cache directory with a new
        /// GUID in "N" format, which is 32 hex digits without hyphens, so each call yields a fresh
        /// file name.
        /// </summary>
        public static string GenerateAttachmentCacheFilePath()
        {
            var path = DependencyManager.Instance.Container.Resolve<IStorageUtil>();
            var dir = path.GetCacheDirectory();
            string fileName = Guid.NewGuid().ToString("N");
            string WriteTo = System.IO.Path.Combine(dir, fileName);
            return WriteTo;
        }

        /// <summary>
        /// Applies the same storage checks as OpenMediaFileAsync, then opens a writable stream at a
        /// new absolute cache path from GenerateAttachmentCacheFilePath. It registers that path,
        /// not the passed name, in the descriptor table.
        /// </summary>
        public async Task<int> CreateMediaFileAsync(IntPtr origname, int orignameLen)
        {
            var devNameBytes = new byte[orignameLen];
            Marshal.Copy(origname, devNameBytes, 0, orignameLen);
            var devNameString = Encoding.UTF8.GetString(devNameBytes, 0, orignameLen);

            if (!this.TargetExists(this.StorageTypeValue))
            {
                return APP_ERROR_MEDIA_CREATE_GENERIC;
            }
            if (this.StorageTypeValue == StorageType.InternalCacheDirectory)
            {
                return APP_ERROR_MEDIA_CREATE_GENERIC;
            }
            try
            {
                var spath = GenerateAttachmentCacheFilePath();
                var stream = await LocalStorage.GetWritableStreamWithAbsolutePathAsync(spath);
                var fileDescripter = new FileDescripter(spath, stream);
                return RegisterFileDescripter(fileDescripter);
            }
            catch (Exception)
            {
                //Do nothing
            }
            return APP_ERROR_MEDIA_CREATE_GENERIC;
        }

        /// <summary>
        /// Unlike CreateMediaFileAsync, this method does no storage-type check and opens the file
        /// under the given name through LocalStorage.
        /// </summary>
        public async Task<int> CreateFileAsync(IntPtr origname, int orignameLen)
        {
            var origNameBytes = new byte[orignameLen];
            Marshal.Copy(origname, origNameBytes, 0, orignameLen);
            var origName = Encoding.UTF8.GetString(origNameBytes, 0, orignameLen);

            try
            {
                var stream = await LocalStorage.GetWritableStreamAsync(origName);
                var fileDescripter = new FileDescripter(origName, stream);
                return RegisterFileDescripter(fileDescripter);
            }
            catch (Exception)
            {
                //Do nothing
            }
            return APP_ERROR_MEDIA_CREATE_GENERIC;
        }

        /// <summary>
        /// Opens and disposes a read stream only to read its Length. Any failure leaves the size at
        /// -1, but while sending that becomes 0. A missing file therefore reports 0 for
        /// SEND_MESSAGE and -1 for RECEIVE_MESSAGE.
        /// </summary>
        public async Task<int> GetMediaFileSizeAsync(IntPtr devnameArry, int devnamearryLen)
        {
            var b = new byte[devnamearryLen];
            Marshal.Copy(devnameArry, b, 0, devnamearryLen);
            var deviceName = Encoding.UTF8.GetString(b, 0, devnamearryLen);

            var size = APP_ERROR_MEDIA_OPEN_GENERIC;

            try
            {
                using (var stream = await LocalStorage.GetReadableStreamAsync(deviceName))
                {
                    size = (int)stream.Length;
                }
            }
            catch (Exception)
            {
                // Do Nothing
            }
            if (size < 0 && this.PurposeValue == Purpose.SEND_MESSAGE)
            {
                size = 0;
            }
            return size;
        }

        /// <summary>
        /// A zero pointer or zero length returns -1 before the descriptor is looked up. An
        /// out-of-range descriptor is not caught, so ElementAt's ArgumentOutOfRangeException
        /// escapes the delegate. A closed slot has a null Stream, and the resulting exception
        /// inside the try is returned as -1. A successful write returns len.
        /// </summary>
        public Task<int> WriteMediaFileAsync(int desc, IntPtr buff, int len)
        {
            return TaskUtil.RunSync<int>(() =>
            {
                if (buff == IntPtr.Zero || len == 0)
                {
                    return APP_ERROR_MEDIA_WRITE_GENERIC;
                }

                var buffers = new byte[len];
                Marshal.Copy(buff, buffers, 0, len);
                desc--;

                var fd = this.FileDescripterList.ElementAt(desc);
                if (!this.TargetExists(this.StorageTypeValue))
                {
                    return APP_ERROR_MEDIA_WRITE_GENERIC;
                }
                try
                {
                    fd.Stream.Write(buffers, 0, len);
                }
                catch (Exception)
                {
                    return APP_ERROR_MEDIA_WRITE_GENERIC;
                }

                return len;
            });
        }

        /// <summary>
        /// A zero length returns 0 before the descriptor is looked up. Stream.Read may return fewer
        /// bytes than asked, and 0 at end of stream. Only the bytes actually read are copied to
        /// outBuff, and their count is returned.
        /// </summary>
        public Task<int> ReadMediaFileAsync(int desc, IntPtr outBuff, int len)
        {
            return TaskUtil.RunSync<int>(() =>
            {
                if (outBuff == IntPtr.Zero)
                {
                    return APP_ERROR_MEDIA_READ_GENERIC;
                }
                if (len == 0)
                {
                    return 0;
                }
                desc--;

                var fd = this.FileDescripterList.ElementAt(desc);
                if (!this.TargetExists(this.StorageTypeValue))
                {
                    return APP_ERROR_MEDIA_READ_GENERIC;
                }
                try
                {
                    var bytesRealyRead = new byte[len];
                    var totalBytesRead = fd.Stream.Read(bytesRealyRead, 0, len);
                    if (totalBytesRead > 0)
                    {
                        Marshal.Copy(bytesRealyRead, 0, outBuff, totalBytesRead);
                    }
                    return totalBytesRead;
                }
                catch (Exception)
                {
                    return APP_ERROR_MEDIA_READ_GENERIC;
                }
            });
        }

        /// <summary>
        /// Returns the input unchanged when it is null, empty, or the storage type is not
        /// InternalCacheDirectory. For InternalCacheDirectory with a non-empty name it returns "",
        /// so "a.txt" gives "".
        /// </summary>
        public string ConvertToDeviceFileName (string deviceFileUrl, StorageType storageType)
        {
            string retFileName = "";
            if ((deviceFileUrl == null) || deviceFileUrl.Equals("") || (storageType != StorageType.InternalCacheDirectory))
            {
                retFileName = deviceFileUrl;
            }

            return retFileName;
        }

        private bool TargetExists()
        {
            return TargetExists(this.StorageTypeValue);
        }

        /// <summary>
        /// Only InternalCacheDirectory is reported as unusable; every other storage type returns
        /// true.
        /// </summary>
        private bool TargetExists (StorageType storagetype)
        {
            if (storagetype == StorageType.InternalCacheDirectory)
            {
                // 本当はInternalDirectoryにも書けるが、ファイルの書き込みを行わないのでいらないのでは
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first slot flagged deleted is reused before the table grows. With entries [A,
        /// deleted, C], a new file goes to index 1 and gets descriptor 2. Without a free slot, the
        /// new Count equals the new index plus one.
        /// </summary>
        private int RegisterFileDescripter(FileDescripter fd)
        {
            int foundIdx = this.FileDescripterList.FindIndex(arg1 => arg1.IsDeleted);
            if (foundIdx != -1)
            {
                this.FileDescripterList[foundIdx] = fd;
                return foundIdx + 1;
            }
            this.FileDescripterList.Add(fd);
            return this.FileDescripterList.Count;
        }
    }
}
