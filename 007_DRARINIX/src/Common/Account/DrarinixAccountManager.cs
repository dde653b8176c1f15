using BelriVo.Core;
using BelriVo.Core.Protocol;
using System.Linq;
using System.Threading.Tasks;

namespace DRARINIX.Common.Account
{
    public static class DrarinixAccountManager
    {
        /// <summary>
        /// The primary account is the first account in GetAllAccountAsync order that is not
        /// DrarinixLine; returns null when no such account exists.
        /// </summary>
        public static async Task<IAccount> GetPrimaryAccountAsync(this AccountManager accountManager)
        {
            return (await accountManager.GetAllAccountAsync()).FirstOrDefault(arg => arg.ProtocolType != ProtocolType.DrarinixLine);
        }

        /// <summary>
        /// False when there is no primary account, because the null-conditional makes the
        /// comparison false rather than throwing.
        /// </summary>
        public static async Task<bool> HasAddressPortableAccountAsync(this AccountManager accountManager)
        {
            var account = await accountManager.GetPrimaryAccountAsync();
            return account?.ServiceType == AccountServiceType.AddressPortable;
        }
    }
}
