/*
 * Describes a queued sync request to create a folder for an account, with an empty message tag
 * array and the folder name as its only argument.
 */
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class AddFolderOperation : BaseOperation
    {

        public string FolderName
        {
            // Index 0 holds the name in both constructors, since the second passes its args
            // through as given.
            get { return this.Args[0]; }
        }

        public AddFolderOperation(int accountId, string folderName)
            : base(accountId, SyncType.AddFolder, new MessageTag[]{})
        {
            this.Args = new string[]{ folderName };
        }

        public AddFolderOperation(int accountId, long id, MessageTag[]msgs, string[] args)
            : base(accountId, id, SyncType.AddFolder, msgs, args)
        {
        }
    }

}
