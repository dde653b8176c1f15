using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Dependency
{
    /// <summary>
    /// Names, icons and order of the folders as the plain BelriVo client shows them.
    /// </summary>
    public class BelriVoFolderDisplayResolver : IFolderDisplayResolver
    {
        public string GetDisplayName(IAccount account, IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.Inbox:
                    return AppResources.FolderNameInbox;
                case FolderType.Sent:
                    return AppResources.FolderNameSent;
                case FolderType.Drafts:
                    return AppResources.FolderNameDraft;
                case FolderType.Trash:
                    return AppResources.FolderNameTrash;
                case FolderType.LocalBox:
                    return AppResources.FolderNameLocalBox;
            }
            return folder.FolderName;
        }

        public string GetIconPath(IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.Inbox:
                    return "ic_inbox";
                case FolderType.Sent:
                    return "ic_sent";
                case FolderType.Drafts:
                    return "ic_unsent";
                case FolderType.Trash:
                    return "ic_trash";
            }
            return "ic_folder";
        }

        public int GetSystemFolderOrderKey(IAccount account, IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.Inbox:
                    return 0;
                case FolderType.Sent:
                    return 1;
                case FolderType.Drafts:
                    return 2;
                case FolderType.Trash:
                    return 3;
            }
            return int.MaxValue;
        }

        public bool IsSystemFolder(IAccount account, IFolder folder)
        {
            return GetSystemFolderOrderKey(account, folder) != int.MaxValue;
        }
    }
}
