using System.Collections.Generic;

namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// The changes staged for one folder, applied in order by UpdateFolderTask.
    /// </summary>
    public class FolderUpdateContainer
    {
        public long FolderId { get; }

        internal IList<IFolderUpdater> FolderUpdaters { get; }

        internal FolderUpdateContainer(long folderId, IList<IFolderUpdater> folderUpdaters)
        {
            FolderId = folderId;
            FolderUpdaters = folderUpdaters;
        }
    }
}
