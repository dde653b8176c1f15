/*
 * Reports free disk space by resolving IStorageUtil from the dependency container on every call
 * and querying the storage type mapped from EmulatedStorageLegacy.
 */
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Droid.Utility
{
    public class CoreDataStorageUtil_Android : ICoreDataStorageUtil
    {
        public ulong AvailableDiskSpaceBytes()
        {
            var storageUtil = DependencyManager.Instance.Container.Resolve<IStorageUtil>();
            return storageUtil.AvailableDiskSpaceBytes(AndroidStorageTypeUtil.FromAndroidStorageType(AndroidStorageType.EmulatedStorageLegacy));
        }
    }
}
