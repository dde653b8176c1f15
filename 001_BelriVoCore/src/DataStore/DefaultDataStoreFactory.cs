/*
 * Chooses the data store for an account by protocol: IMAP_SMTP accounts get an Imap4DataStore
 * layered over a new LocalDataStore, the six other listed protocols get a plain LocalDataStore,
 * and any unlisted protocol throws NotSupportedException; both methods are virtual so subclasses
 * can replace them.
 */
using System.Reactive;
using BelriVo.Core.DataStore.Imap4Store;

namespace BelriVo.Core.DataStore
{
  public class DefaultDataStoreFactory : IDataStoreFactory
  {
    public virtual IDataStore ResolveInstance()
    {
      return new LocalDataStore();
    }

    public virtual IDataStore ResolveInstance(IAccount account)
    {
      switch (account.ProtocolType)
      {
        case Protocol.ProtocolType.IMAP_SMTP:
          return new Imap4DataStore(new LocalDataStore(), account);
        case Protocol.ProtocolType.MIMAP:
        case Protocol.ProtocolType.POP3_SMTP:
        case Protocol.ProtocolType.EXCHANGE:
        case Protocol.ProtocolType.MMS:
        case Protocol.ProtocolType.SMS:
        case Protocol.ProtocolType.ARCHIVED:
          return new LocalDataStore();
        default:
          throw new System.NotSupportedException();
      }
    }
  }
}
