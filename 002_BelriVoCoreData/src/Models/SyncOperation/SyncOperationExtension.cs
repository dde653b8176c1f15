/*
 * Rebuilds a typed sync operation from a deserialized SyncOperationSerializer. The class is chosen
 * by the serializer's Type and given the account id, the stored id, and the serializer's Tags and
 * Args.
 */
using System;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public static class SyncOperationExtension
    {
        /// <summary>
        /// Seven types have a case, and any other value throws NotSupportedException. The operation
        /// classes shown here take Args unchecked, so bad argument text shows up only when a getter
        /// parses it.
        /// </summary>
        public static ISyncOperation GetSyncOperation(this SyncOperationSerializer self, 
                                                   int accountId, long id)
        {
            switch (self.Type)
            {
                case SyncType.AddMessage:    
                    return new AddMessageOperation(accountId, id, self.Tags, self.Args);

                case SyncType.MoveMessage:   
                    return new MoveMessageOperation(accountId, id, self.Tags, self.Args);

                case SyncType.DeleteMessage: 
                    return new DeleteMessageOperation(accountId, id, self.Tags, self.Args);

                case SyncType.AddFolder:    
                    return new AddFolderOperation(accountId, id, self.Tags, self.Args);

                case SyncType.MoveFolder:   
                    return new MoveFolderOperation(accountId, id, self.Tags, self.Args);

                case SyncType.DeleteFolder: 
                    return new DeleteFolderOperation(accountId, id, self.Tags, self.Args);

                case SyncType.SetFlag:       
                    return new SetFlagOperation(accountId, id, self.Tags, self.Args);
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
