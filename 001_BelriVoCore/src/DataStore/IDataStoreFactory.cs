/*
 * Hands out IDataStore instances through two ResolveInstance overloads: one takes no argument and
 * one takes an account.
 */
using BelriVo.Core.Common.DataStore;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// DataStoreのファクトリ
    /// </summary>
    public interface IDataStoreFactory
    {
        IDataStore ResolveInstance();

        IDataStore ResolveInstance(IAccount account);
    }
}
