using BelriVo.Core.UI.Debug.Models;

namespace DRARINIX.Debug.Models
{
    public interface IDebugPollingSettingPageModel : IDebugBaseMenuPageModel
    {
    }
}
