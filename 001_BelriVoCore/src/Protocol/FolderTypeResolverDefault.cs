/*
 * Default folder classification, which uses "Sent", "Draft" and "Trash" as the names of the system
 * folders and leaves all other sorting to the base class. ResolveSystemFolderName returns those
 * same literals, returns "INBOX" for Inbox and returns an empty string for any other type.
 */
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol
{
    internal class FolderTypeResolverDefault : FolderTypeResolverBase, IFolderTypeResolver
    {

        public List<IFolder> ConvertNormalFolder(CommonDataStore dataStore, IAccount account, List<IBelriVoMailFolder> folders)
        {

            return ConvertNormalFolder(dataStore, account, folders, "Sent", "Draft", "Trash");
        }
        /// <summary>
        /// These literals must stay equal to those passed to ConvertNormalFolder, so that a name
        /// lookup and the classification agree.
        /// </summary>
        public string ResolveSystemFolderName(FolderType type)
        {
            switch (type)
            {
                case FolderType.Inbox:
                    return "INBOX";
                case FolderType.Sent:
                    return "Sent";
                case FolderType.Drafts:
                    return "Draft";
                case FolderType.Trash:
                    return "Trash";
                default:
                    return "";
            }
        }
    }
}
