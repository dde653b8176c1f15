using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.Behavior
{
    /// <summary>
    /// Sets up a new IMAP account: only the local box is created here; the server's folders
    /// come with the first folder sync.
    /// </summary>
    public class ImapSettingsBehavior : ISettingsBehavior
    {
        public async Task<IList<IFolder>> InitializeAccountAsync(IAccount account)
        {
            var dataStore = new CommonDataStore();
            IFolder localBoxFolder = dataStore.GetFolderBuilder(account)
                .FolderName("LOCALBOX")
                .FolderType(FolderType.LocalBox)
                .Build();
            return await dataStore.CreateFolderAsync(account, new IFolder[] { localBoxFolder });
        }
    }
}
