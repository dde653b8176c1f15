/*
 * Builds the data store for an account by wrapping a new LocalDataStore in the layers its protocol
 * type needs. The parameterless overload returns only the local wrapper. KCMS adds an IMAP layer,
 * ARCHIVE adds an archive layer, and MIMAP gets a standalone MImapStore.
 */
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Protocol;
using DRARINIX.Common.DataStore;
using System;

namespace BelriVo.Core.DataStore
{
    public class DrarinixDataStoreFactory : IDataStoreFactory
    {
        public IDataStore ResolveInstance()
        {
            return new DrarinixLocalDataStore(new LocalDataStore());
        }

        public IDataStore ResolveInstance(IAccount account)
        {
            switch (account.ProtocolType)
            {
                case ProtocolType.KCMS:
                    return new DrarinixImapDataStore(new DrarinixLocalDataStore(new LocalDataStore()), account);
                case ProtocolType.MIMAP:
                    return new MImapStore();
                case ProtocolType.ARCHIVE:
                    return new DrarinixArchiveLocalDataStore(new DrarinixLocalDataStore(new LocalDataStore()));
                default:
                    break;
            }

            // Any protocol type not handled by the switch, including unknown enum values, ends
            // here.
            throw new NotSupportedException();
        }
    }
}
