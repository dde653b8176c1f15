/*
 * Reports free disk space in bytes as an unsigned 64-bit count.
 */
using System;

namespace BelriVo.Core.Data.Models
{
    public interface ICoreDataStorageUtil
    {
        UInt64 AvailableDiskSpaceBytes();
    }
}
