/*
 * Debug message-operations menu page that only forwards its services and typed model to the base
 * menu view model, with a parameterless constructor kept for the linker.
 */
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugMessageOperationsPageViewModel : DebugBaseMenuPageViewModel
    {
        [Preserve(Conditional=true)]
        public DebugMessageOperationsPageViewModel() : base()
        { }

        public DebugMessageOperationsPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugMessageOperationsPageModel model)
            : base(
                navigationService,
                pageDialogService,
                model)
        { }
    }
}
