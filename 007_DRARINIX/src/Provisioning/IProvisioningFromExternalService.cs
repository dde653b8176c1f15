/*
 * Tells whether the app was started externally, and whether to close given account presence or a
 * provisioning result.
 */
namespace DRARINIX.Provisioning
{
    public interface IProvisioningFromExternalService
    {
        bool IsExternalStartApp();

        bool CloseAfterSetProvisioningResultIfNecessary(bool hasAccount);

        bool CloseAfterSetProvisioningResultIfNecessary(ProvisioningConstants.Result provisioningResult);
    }
}
