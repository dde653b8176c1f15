using System.Threading.Tasks;
using BelriVo.Core.Common.Protocol.Imap4.Interfaces;

namespace DRARINIX.Common.Protocol.Imap4
{
    /// <summary>
    /// Keeps the reconnect interval the update notification hands out in the settings data.
    /// </summary>
    public class PollingPeriodSettingsImp : IPollingPeriodSettings
    {
        public Task SetPollingPeriodAsync(int value)
        {
            return AddressPortabilitySettings.SetPollingPeriodAsync(value);
        }
    }
}
