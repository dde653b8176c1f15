/*
 * Overrides the shared group list's spam report so it checks for a selection, asks the user to
 * confirm, and then reports the selected group items through the model. With nothing selected only
 * a short message is shown, and a failed report ends with an alert that has a single OK button.
 */
using BelriVo.Core;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;
using DRARINIX.Resources;

namespace DRARINIX.ViewModels
{
    public class MailGroupPageViewModel : BelriVo.Core.UI.ViewModels.MailGroupPageViewModel
    {
        public MailGroupPageViewModel() : base()
        {
        }

        public MailGroupPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IMailGroupPageModel model
            ) : base(
                navigationService,
                dialogService,
                model)
        {
        }

        public override async Task SpamReport()
        {
            await _taskFactory.StartNew(async () =>
            {
                if (_model.IsSelectedGroupItemsExist() == false)
                {
                    QLMessage.Show(DrarinixResources.ReportSpamSelectedMailNoMailSelectedAlertMessage);
                    return;
                }
                // The dialog has no title; Cancel leaves everything as is, and only OK reaches the
                // model's asynchronous spam report.
                var result = await _pageDialogService.DisplayAlertAsync(null, DrarinixResources.ReportSpamMailCheck, BelriVo.Core.UI.Resources.AppResources.OK, BelriVo.Core.UI.Resources.AppResources.Cancel);
                if (result)
                {
                    var success = await _model.SpamReportAsync();
                    if (success == false)
                    {
                        await _pageDialogService.DisplayAlertAsync(null, DrarinixResources.NoReportSpamMailCheck, BelriVo.Core.UI.Resources.AppResources.OK);
                    }
                }
            });
        }
    }
}
