/*
 * Exposes the shared root page view model under this app's namespace without changes.
 */
using BelriVo.Core.UI.ViewModels;

namespace DRARINIX.ViewModels
{
    public class RootPageViewModel : BelriVo.Core.UI.ViewModels.RootPageViewModel
    {
        public RootPageViewModel() : base()
        {
        }
    }
}
