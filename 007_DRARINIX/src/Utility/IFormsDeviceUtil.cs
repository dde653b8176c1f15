/*
 * Checks SIM state, returning optional navigation info, and handles a full storage condition.
 */
using System.Threading.Tasks;
using BelriVo.Core.UI;

namespace DRARINIX.Utility
{
    public interface IFormsDeviceUtil
    {
        /// <summary>
        /// The allowProvisioning parameter defaults to false.
        /// </summary>
        Task<NavigationInfo?> CheckSimStateAsync(bool allowProvisioning = false);

        void HandleFullStorage();
    }
}
