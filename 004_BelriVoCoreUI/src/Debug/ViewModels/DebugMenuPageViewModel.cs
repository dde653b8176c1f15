/*
 * Top-level debug menu page. All of its list and navigation behaviour comes from the base menu
 * view model, which receives the injected model; the parameterless constructor exists for the
 * linker.
 */
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugMenuPageViewModel : DebugBaseMenuPageViewModel
    {
        [Preserve(Conditional=true)]
        public DebugMenuPageViewModel() : base()
        { }

        public DebugMenuPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugMenuPageModel model) :
                base(
                    navigationService,
                    pageDialogService,
                    model)
        { }

    }
}
