/*
 * Debug settings menu page. It forwards its services and typed model to the base menu view model;
 * the parameterless constructor is kept for the Xamarin linker.
 */
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugSettingsPageViewModel : DebugBaseMenuPageViewModel
    {
        [Preserve(Conditional=true)]
        public DebugSettingsPageViewModel() : base()
        { }

        public DebugSettingsPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugSettingsPageModel model)
            : base(
                  navigationService,
                  pageDialogService,
                  model)
        { }
    }
}
