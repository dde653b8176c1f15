/*
 * Sorts the server's folders into Inbox, Sent, Drafts, Trash and user folders, and converts each
 * one through ImapService.ConvertFolder. The work is done on a copy of the list, and each folder
 * is removed from the copy once it is matched, so a folder takes the first type it matches. Inbox
 * is checked first, then Sent, Drafts and Trash. The result lists the matched system folders in
 * that order, followed by every remaining folder as UserMade in its original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol
{
    internal class FolderTypeResolverBase
    {
        /// <summary>
        /// Folderの判定を行い、リストを作成する
        /// </summary>
        /// <param name="dataStore"></param>
        /// <param name="account"></param>
        /// <param name="originFolders"></param>
        /// <param name="result"></param>
        /// <param name="separator"></param>
        /// <param name="folderName"></param>
        /// <param name="folderType"></param>
        void ResolveFolderType(CommonDataStore dataStore, IAccount account, List<IBelriVoMailFolder> originFolders, List<IFolder> result, char separator, string folderName, FolderType folderType)
        {
            // Matches the exact name case-sensitively, or any name that starts with it plus the
            // separator. With "Sent" and '/', both "Sent" and "Sent/Old" match but "SentItems"
            // does not. ToList takes a snapshot, so removing folders from the list during the loop
            // does not break the enumeration.
            foreach (var folder in originFolders.Where(a => a.FullName == folderName || a.FullName.StartsWith(folderName + separator.ToString(), StringComparison.CurrentCulture)).ToList())
            {
                originFolders.Remove(folder);
                result.Add(ImapService.ConvertFolder(dataStore, account, folder, folderType));
            }
        }

        public List<IFolder> ConvertNormalFolder(CommonDataStore dataStore, IAccount account, List<IBelriVoMailFolder> folders, string sentFolderName, string draftFolderName, string trashFolderName)
        {
            // Works on a copy so that the caller's list is not changed by the removals below.
            var originFolders = new List<IBelriVoMailFolder>(folders);

            var result = new List<IFolder>();
            // An empty input gives an empty list, and the separator lookup is skipped because
            // there is no first element.
            if (originFolders.Count == 0)
            {
                return result;
            }
            // The separator of the first folder is used for every folder. A '\0' separator is
            // replaced with '/'.
            var separator = originFolders[0].DirectorySeparator;
            if (separator == '\0')
            {
                separator = '/';
            }
            /*Inboxの処理*/
            foreach (var folder in originFolders.Where(a => a.FullName.ToUpper() == "INBOX" || a.FullName.ToUpper().StartsWith("INBOX" + separator.ToString(), StringComparison.CurrentCulture)).ToList())
            {
                // Inbox is matched case-insensitively through ToUpper, so "inbox" and "Inbox/Work"
                // both become Inbox.
                originFolders.Remove(folder);
                result.Add(ImapService.ConvertFolder(dataStore, account, folder, FolderType.Inbox));
            }

            /*Sent処理*/
            ResolveFolderType(dataStore, account, originFolders, result, separator, sentFolderName, FolderType.Sent);

            /*Drafts処理*/
            ResolveFolderType(dataStore, account, originFolders, result, separator, draftFolderName, FolderType.Drafts);

            /*Trash処理*/
            ResolveFolderType(dataStore, account, originFolders, result, separator, trashFolderName, FolderType.Trash);

            // Whatever no earlier step removed becomes a user-made folder.
            var remainFolders = originFolders.Select(arg => ImapService.ConvertFolder(dataStore, account, arg, FolderType.UserMade)).ToList();

            return result.Concat(remainFolders).ToList();
        }

    }
}
