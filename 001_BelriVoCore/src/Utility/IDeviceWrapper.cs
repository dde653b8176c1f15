/*
 * Contract for opening a given Uri through the device.
 */
using System;

namespace BelriVo.Core.Utility
{
    public interface IDeviceWrapper
    {
        void OpenUri(Uri uri);
    }
}
