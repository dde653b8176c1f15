/*
 * Folder classification for one server layout. The folder with the exact fixed Japanese full name
 * becomes OldBox and is placed first. Every other folder goes through the base sorting with "Sent
 * Messages", "Drafts" and "Deleted Messages" as the system folder names. ResolveSystemFolderName
 * returns those same names, and returns "INBOX" for Inbox.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;

namespace BelriVo.Core.Protocol
{
    internal class FolderTypeResolverDrarinix : FolderTypeResolverBase, IFolderTypeResolver
    {
        public List<IFolder> ConvertNormalFolder(CommonDataStore dataStore, IAccount account, List<IBelriVoMailFolder> folders)
        {
            var result = new List<IFolder>();

            // Compares the full name exactly, and only the first folder with that name is taken.
            var oldFolder = folders.FirstOrDefault(arg => arg.FullName == "＃ 90日以前の受信メール");
            if (oldFolder != null)
            {
                result.Add(ImapService.ConvertFolder(dataStore, account, oldFolder, FolderType.OldBox));
            }

            // When oldFolder is null, excluding { null } leaves the real folders in place. Except
            // also drops duplicate entries from the list.
            var normalFolders = ConvertNormalFolder(dataStore, account, folders.Except(new[] { oldFolder }).ToList(), "Sent Messages", "Drafts", "Deleted Messages");

            result.AddRange(normalFolders);

            return result;
        }

        /// <summary>
        /// Returns the same names that ConvertNormalFolder uses for classification. OldBox and
        /// every other type not listed get an empty string.
        /// </summary>
        public string ResolveSystemFolderName(FolderType type)
        {
            switch (type)
            {
                case FolderType.Inbox:
                    return "INBOX";
                case FolderType.Sent:
                    return "Sent Messages";
                case FolderType.Drafts:
                    return "Drafts";
                case FolderType.Trash:
                    return "Deleted Messages";
                default:
                    return "";
            }
        }
        
    }
}
