using System;
using System.Linq;
using BelriVo.Core.Common.Folder;
using DRARINIX.Resources;

namespace DRARINIX.Common.Behavior
{
    /// <summary>
    /// The names of the carrier's fixed folders, and INBOX, are reserved, in any letter case.
    /// </summary>
    public class DrarinixReservedFolderNameChecker : IReservedFolderNameChecker
    {
        public bool IsReserved(string folderName)
        {
            var reserved = new[]
            {
                "INBOX",
                DrarinixResources.FolderNameInbox,
                DrarinixResources.FolderNameSent,
                DrarinixResources.FolderNameDraft,
                DrarinixResources.FolderNameTrash,
                DrarinixResources.FolderNameOldBox,
                DrarinixResources.FolderNameStorage,
            };
            return reserved.Any(name => string.Equals(name, folderName?.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
