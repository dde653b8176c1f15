/*
 * Async media file operations over raw pointers. Files are opened, created, sized, read, written
 * and closed through int descriptors, with names passed as an IntPtr plus a length. A separate
 * call maps a device file URL and storage type to a device file name.
 */
using System.Runtime.ExceptionServices;
using System.Security;
using System;
using Debug = System.Diagnostics.Debug;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using Plugin.NetStandardStorage;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.CommonEnums;

namespace BelriVo.Core.Protocol
{
    public interface IMImapFileOperationInterface : IDisposable
    {
        Task<int> OpenMediaFileAsync(int mode, IntPtr deviceName, int deviceNameLen);

        /// <summary>
        /// Returns an IntPtr and reports a name length through outDeviceNameLen, with abort as a
        /// flag.
        /// </summary>
        Task<IntPtr> CloseMediaFileAsync(int desc, bool abort, IntPtr outDeviceNameLen);

        Task<int> CreateMediaFileAsync(IntPtr origname, int orignameLen);

        Task<int> GetMediaFileSizeAsync(IntPtr devnamearry, int devnamearryLen);

        Task<int> WriteMediaFileAsync(int desc, IntPtr buff, int len);

        Task<int> ReadMediaFileAsync(int desc, IntPtr outBuff, int len);

        string ConvertToDeviceFileName(string deviceFileUrl, StorageType storageType);
    }
}
