/*
 * Describes a move of the tagged messages from one folder to another. Args hold, in order, the
 * source folder id, source name, destination id and destination name. The first constructor fills
 * them from FolderTags, and the second takes them as SyncOperationExtension reads them back.
 */
using System;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class MoveMessageOperation : BaseOperation
    {
        /// <summary>
        /// Parses Args[0]: text that is not a long throws ArgumentException, and an empty Args
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public long SrcFolderId     
        { 
            get
            {
                long folderId;
                if (long.TryParse(Args[0], out folderId))
                {
                    return folderId;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }

        public string SrcFolderName 
        { 
            get
            {
                return Args[1]; 
            }
        }

        public long DstFolderId 
        {             
            get
            {
                long folderId;
                if (long.TryParse(Args[2], out folderId))
                {
                    return folderId;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }

        public string DstFolderName   
        {
            get
            {
                return Args[3]; 
            }
        }

        /// <summary>
        /// Example: folders (3, Inbox) and (7, Archive) give the Args 3, Inbox, 7, Archive.
        /// </summary>
        public MoveMessageOperation(int accountId, MessageTag[] msgs, FolderTag srcFolder, FolderTag dstFolder) : base(accountId, SyncType.MoveMessage, msgs)
        {
            Args      = new string[] { $"{srcFolder.FolderId}", srcFolder.FolderName, $"{dstFolder.FolderId}", dstFolder.FolderName };
        }

        public MoveMessageOperation(int accountId, long id, MessageTag[] msgs, string[] args) : base(accountId, id, SyncType.MoveMessage, msgs, args)
        {
        }
    }
}
