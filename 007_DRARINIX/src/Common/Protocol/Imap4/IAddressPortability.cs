/*
 * Adds a polling period in minutes and a polling reset to the address portability setting
 * contract.
 */
using DRARINIX.Settings;

namespace DRARINIX.Common.Protocol.Imap4
{
    public interface IAddressPortability : IAddressPortabilitySetting
    {
        void SetPollingPeriod(int minutes);

        void ClearPolling();
    }
}
