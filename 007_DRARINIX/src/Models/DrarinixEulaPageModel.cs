/*
 * Records the current EULA version code as the agreed one in the shared settings store, replacing
 * the base page model's update step.
 */
using BelriVo.Core;
using BelriVo.Core.UI.Models;
using BelriVo.Core.Utility;
using System.Threading.Tasks;

namespace DRARINIX.Models
{
    public class DrarinixEulaPageModel : EulaPageModel
    {
        private const string LogTag = "DrarinixEulaPageModel";

        public DrarinixEulaPageModel() : base() { }

        public override async Task UpdateEulaAgreedVersionCodeAsync()
        {
            var agreementVersionCodeManager = new AgreementVersionCodeManager();
            // The builder from the store gets the code set here, and the built settings are
            // written back on the next line.
            var builder = _commonDataStore.GetSettingContainerBuilder().AgreedEulaVersionCode(agreementVersionCodeManager.EulaVersionCode);
            // Awaiting the write means callers resume only after the store update has finished.
            await _commonDataStore.UpdateSettingsDataAsync(builder.Build());
        }
    }
}
