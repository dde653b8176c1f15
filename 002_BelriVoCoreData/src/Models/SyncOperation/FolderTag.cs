/*
 * Immutable pair of a folder id and a folder name, which sync operations write into their string
 * arguments.
 */
namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class FolderTag
    {
        public long   FolderId   { get; }
        public string FolderName { get; }

        public FolderTag(long folderId, string folderName)
        {
            FolderId   = folderId;
            FolderName = folderName;
        }
    }
}
