/*
 * Debug account-operations menu page. The injected constructor hands its model to the base menu
 * view model, which builds and refreshes the item list; the parameterless constructor is kept for
 * the Xamarin linker.
 */
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugAccountOperationsPageViewModel : DebugBaseMenuPageViewModel
    {
        [Preserve(Conditional=true)]
        public DebugAccountOperationsPageViewModel() : base()
        { }

        public DebugAccountOperationsPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugAccountOperationsPageModel model)
            : base(
                navigationService,
                pageDialogService,
                model)
        { }
    }
}
