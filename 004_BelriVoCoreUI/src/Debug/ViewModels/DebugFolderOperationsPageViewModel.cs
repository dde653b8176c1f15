/*
 * Debug folder-operations menu page, a thin subclass that passes its typed model to the base menu
 * view model; the parameterless constructor is kept for the Xamarin linker.
 */
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugFolderOperationsPageViewModel : DebugBaseMenuPageViewModel
    {
        [Preserve(Conditional=true)]
        public DebugFolderOperationsPageViewModel() : base()
        { }

        public DebugFolderOperationsPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugFolderOperationsPageModel model)
            : base(
                navigationService,
                pageDialogService,
                model)
        { }
    }
}
