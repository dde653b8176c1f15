/*
 * Describes a sync request that adds the given messages to a folder, storing the folder id as
 * decimal text in Args[0] and the folder name in Args[1].
 */
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class AddMessageOperation : BaseOperation
    {
        public long FolderId
        {
            get
            {
                long f;
                // Parses the stored text back to a long, so "42" gives 42; text that is not a
                // valid long raises ArgumentException instead of returning a default.
                if (long.TryParse(this.Args[0],out f))
                {
                    return f;
                }
                throw new System.ArgumentException();
            }
        }

        public string FolderName
        {
            get { return this.Args[1]; }
        }

        public AddMessageOperation(int accountId, MessageTag[] msgs, FolderTag folder)
            : base(accountId, SyncType.AddMessage, msgs)
        {
            // Format "{0}" turns the id into text so it fits the string-only Args array.
            this.Args = new string[]{string.Format("{0}", folder.FolderId), folder.FolderName};
        }

        public AddMessageOperation(int accountId, long id, MessageTag[]msgs, string[] args)
            : base(accountId, id, SyncType.AddMessage, msgs, args)
        {
            
        }
    }
}
