/*
 * Maps a folder's FolderType to a localized display name, an icon name, a system sort key and a
 * system-folder flag. All four methods switch on FolderType alone. STORAGE gets a name and an icon
 * but is neither a system folder nor ordered, so it gets int.MaxValue and false. Any FolderType
 * not listed keeps its own FolderName and the generic folder icon.
 */
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using DRARINIX.Resources;

namespace DRARINIX.Dependency
{
    public class DrarinixFolderDisplayResolver : IFolderDisplayResolver
    {
        /// <summary>
        /// Each listed type gets its resource string, and every other type falls back to the name
        /// stored on the folder.
        /// </summary>
        public string GetDisplayName(IAccount account, IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.INBOX:
                    return DrarinixResources.FolderNameInbox;

                case FolderType.SENT:
                    return DrarinixResources.FolderNameSent;

                case FolderType.DRAFT:
                    return DrarinixResources.FolderNameDraft;

                case FolderType.TRASH:
                    return DrarinixResources.FolderNameTrash;

                case FolderType.OLDBOX:
                    return DrarinixResources.FolderNameOldBox;

                case FolderType.STORAGE:
                    return DrarinixResources.FolderNameStorage;
            }
            return folder.FolderName;
        }

        /// <summary>
        /// Returns an icon resource name, not a file path, and "ic_folder" for any type without its
        /// own icon.
        /// </summary>
        public string GetIconPath(IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.INBOX:
                    return "ic_inbox";

                case FolderType.SENT:
                    return "ic_sent";

                case FolderType.DRAFT:
                    return "ic_unsent";

                case FolderType.TRASH:
                    return "ic_trash";

                case FolderType.OLDBOX:
                    return "ic_mail_before_90days";

                case FolderType.STORAGE:
                    return "ic_folder_save";
            }
            return "ic_folder";
        }

        /// <summary>
        /// The order is INBOX 0, SENT 1, DRAFT 2, OLDBOX 3, TRASH 4, so TRASH sorts after OLDBOX.
        /// STORAGE and any other type get int.MaxValue and sort after the system folders.
        /// </summary>
        public int GetSystemFolderOrderKey(IAccount account, IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.INBOX:
                    return 0;

                case FolderType.SENT:
                    return 1;

                case FolderType.DRAFT:
                    return 2;

                case FolderType.OLDBOX:
                    return 3;

                case FolderType.TRASH:
                    return 4;
            }
            return int.MaxValue;
        }

        /// <summary>
        /// These are the same five types that get a key below int.MaxValue in
        /// GetSystemFolderOrderKey, so a change here should be matched there.
        /// </summary>
        public bool IsSystemFolder(IAccount account, IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.DRAFT:
                case FolderType.SENT:
                case FolderType.INBOX:
                case FolderType.TRASH:
                case FolderType.OLDBOX:
                    return true;
            }
            return false;
        }
    }
}
