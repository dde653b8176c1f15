/*
 * Describes a sync request that removes the given messages from a folder, storing the folder id as
 * text in Args[0] and the folder name in Args[1], the same layout as the add-message request.
 */
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class DeleteMessageOperation : BaseOperation
    {
        public long FolderId
        {
            get
            {
                long f;
                // Non-numeric text at index 0 raises ArgumentException rather than yielding zero.
                if (long.TryParse(Args[0],out f))
                {
                    return f;
                }
                throw new System.ArgumentException();
            }
        }

        public string FolderName
        {
            get { return Args[1]; }
        }

        public DeleteMessageOperation(int accountId, MessageTag[] msgs, FolderTag folder)
            : base(accountId, SyncType.DeleteMessage, msgs)
        {
            this.Args = new string[]{string.Format("{0}", folder.FolderId),folder.FolderName};
        }

        public DeleteMessageOperation(int accountId, long id, MessageTag[]msgs, string[] args)
            : base(accountId, id, SyncType.DeleteMessage, msgs, args)
        {
        }
    }
}
