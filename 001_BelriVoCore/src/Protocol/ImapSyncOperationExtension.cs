/*
 * Turns a stored sync operation into the matching IMAP operation object, chosen by its SyncType.
 * The account id, id, tags and arguments are passed on unchanged. Seven types are handled, and any
 * other type throws NotSupportedException.
 */
using System;
using BelriVo.Core.Data.Models.SyncOperation;

namespace BelriVo.Core.Protocol
{
    public static class ImapSyncOperationExtension
    {
        /// <summary>
        /// Builds a new operation object on every call, and nothing is cached.
        /// </summary>
        public static ImapSyncOperation GetImapSyncOperation(this ISyncOperation self)
        {
            switch (self.Type)
            {
                case SyncType.AddMessage:
                    return new ImapAddMessageOperation(self.AccountId, self.Id, self.Tags, self.Args);
                case SyncType.MoveMessage:
                    return new ImapMoveMessageOperation(self.AccountId, self.Id, self.Tags, self.Args);
                case SyncType.DeleteMessage:
                    return new ImapDeleteMessageOperation(self.AccountId, self.Id, self.Tags, self.Args);
                case SyncType.AddFolder:
                    return new ImapAddFolderOperation(self.AccountId, self.Id, self.Tags, self.Args);
                case SyncType.MoveFolder:
                    return new ImapMoveFolderOperation(self.AccountId, self.Id, self.Tags, self.Args);
                case SyncType.DeleteFolder:
                    return new ImapDeleteFolderOperation(self.AccountId, self.Id, self.Tags, self.Args);
                case SyncType.SetFlag:
                    return new ImapSetFlagOperation(self.AccountId, self.Id, self.Tags, self.Args);
                default:
                    // A SyncType that is not handled above ends up here, so each new type needs
                    // its own case to be usable.
                    throw new NotSupportedException();
            }
        }

    }
}
