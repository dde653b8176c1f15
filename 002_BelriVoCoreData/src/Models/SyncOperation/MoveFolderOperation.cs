/*
 * Describes a folder move as a sync operation whose Args hold four strings: source id, source
 * name, destination id and destination name. The first constructor writes these when an operation
 * is queued. The second takes Args as read back from storage. The id getters parse the text and
 * throw ArgumentException when it is not a long.
 */
using System;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class MoveFolderOperation : BaseOperation
    {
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

        public string SrcFolderName    { get { return Args[1]; } }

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

        public string DstFolderName    { get { return Args[3]; } }

        /// <summary>
        /// Uses an empty tag array, because this operation moves a folder, not messages.
        /// </summary>
        public MoveFolderOperation(int accountId, MessageTag[] msgs, FolderTag srcFolder, FolderTag dstFolder) : base(accountId, SyncType.MoveFolder, new MessageTag[0])
        {
            Args      = new string[] { $"{srcFolder.FolderId}", srcFolder.FolderName, $"{dstFolder.FolderId}", dstFolder.FolderName };
        }

        public MoveFolderOperation(int accountId, long id, MessageTag[] msgs, string[] args) : base(accountId, id, SyncType.MoveFolder, msgs, args)
        {
        }
    }
}
