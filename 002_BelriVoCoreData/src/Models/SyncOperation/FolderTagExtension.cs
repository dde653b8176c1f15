/*
 * Builds a FolderTag from FolderData by copying its id and name.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public static class FolderTagExtension
    {
        public static FolderTag ToFolderTag(this FolderData self)
        {
            return new FolderTag(self.FolderId, self.FolderName);
        }
    }
}
