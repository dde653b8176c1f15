using Prism.Services;
using Prism.Navigation;
using BelriVo.Core.UI.Models;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// Adds nothing to the base view model; it exists so the
    /// "DrarinixMailFilterConditionSettingPage" route has a view model type of its own.
    /// </summary>
    public class DrarinixMailFilterConditionSettingPageViewModel : BelriVo.Core.UI.ViewModels.MailFilterConditionSettingPageViewModel
    {
        public DrarinixMailFilterConditionSettingPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IMailFilterConditionSettingPageModel model) : base(navigationService, pageDialogService, model)
        {
        }
    }
}
