/*
 * Account-setting page model with a loading flag, a settable mode and server configuration, and a
 * settable callback for results. It also executes URLs, deletes old SIM info, and may close after
 * a provisioning result, returning whether it did.
 */
using System;
using System.Threading.Tasks;
using DRARINIX.ImapProvisioning;
using DRARINIX.Provisioning;
using Reactive.Bindings;

namespace DRARINIX.Models
{
    public interface IDrarinixAccountSettingPageModel : IDisposable
    {
        ReactiveProperty<bool> IsLoading { get; }
        AccountSettingMode Mode { get; set; }
        ServerConfigurationType ServerConfigurationType { get; set; }

        void Initialize();
        IAccountSettingModelCallback Callback { get; set; }

        Task DeleteOldSimInfoAsync();
        Task ExecuteUrl(string url);

        bool CloseAfterSetProvisioningResultIfNecessary(ProvisioningConstants.Result provisioningResult);
    }
}
