/*
 * Turns a folder into the data layer's sync-operation folder tag by converting it to folder data
 * and delegating to the data-layer extension.
 */
namespace BelriVo.Core.DataStore.SyncOperation
{
    public static class FolderTagExtension
    {
        public static BelriVo.Core.Data.Models.SyncOperation.FolderTag ToFolderTag(this IFolder self)
        {
            return BelriVo.Core.Data.Models.SyncOperation.FolderTagExtension.ToFolderTag(self.ToFolderData());
        }
    }
}
