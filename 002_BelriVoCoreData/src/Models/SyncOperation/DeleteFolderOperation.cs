/*
 * Describes a sync request to delete a folder by name for an account, carrying an empty message
 * tag array.
 */
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class DeleteFolderOperation : BaseOperation
    {

        public string FolderName
        {
            get { return Args[0]; }
        }

        public DeleteFolderOperation(int accountId, string folderName)
            : base(accountId, SyncType.DeleteFolder, new MessageTag[] { })
        {
            // The name is the only argument, which is why FolderName reads index 0.
            this.Args = new string[]{ folderName };
        }

        public DeleteFolderOperation(int accountId, long id, MessageTag[]msgs, string[] args)
            : base(accountId, id, SyncType.DeleteFolder, msgs, args)
        {
        }
    }
}
