/*
 * Creates, updates (optionally resetting the UID) and fetches an account, each returning an
 * IAccount.
 */
using System.Threading.Tasks;
using BelriVo.Core;

namespace DRARINIX.Models
{
    public interface IMimapAccountCreatePageModel
    {
        Task<IAccount> CreateAccount(IAccount account);

        Task<IAccount> UpdateAccount(IAccount account, bool resetUid);

        Task<IAccount> GetMimapAccount();
    }
}
