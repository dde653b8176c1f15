/*
 * Wraps a FolderUpdateContainer behind IFolderUpdateContainer and hands back the same instance
 * from ToFolderUpdateContainer.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore {
    public class LocalFolderUpdateContainer : IFolderUpdateContainer {
        FolderUpdateContainer Container { get; }
        public LocalFolderUpdateContainer(FolderUpdateContainer container) {
            Container = container;
        }

        public FolderUpdateContainer ToFolderUpdateContainer() => Container;
    }
}
