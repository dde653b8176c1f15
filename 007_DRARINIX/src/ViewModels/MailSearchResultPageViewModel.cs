/*
 * Gives the shared search result view model a spam-report flow. It checks that result mails are
 * selected, confirms with the user, reports through the model and alerts on failure. Only the
 * constructor taking the dialog service, navigation service and model is offered.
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
    public class MailSearchResultPageViewModel : BelriVo.Core.UI.ViewModels.MailSearchResultPageViewModel
    {
        public MailSearchResultPageViewModel(
            IPageDialogService pageDialogService,
            INavigationService navigationService,
            AbstractMailSearchResultPageModel model) : base(pageDialogService, navigationService, model)
        {
        }

        public override async Task SpamReport()
        {
            await _taskFactory.StartNew(async () =>
            {
                // Without a selection a short message is shown and the confirmation dialog is
                // never opened.
                if (_model.IsSelectedMailItemsExist() == false)
                {
                    QLMessage.Show(DrarinixResources.ReportSpamSelectedMailNoMailSelectedAlertMessage);
                    return;
                }
                var result = await _pageDialogService.DisplayAlertAsync(null, DrarinixResources.ReportSpamMailCheck, BelriVo.Core.UI.Resources.AppResources.OK, BelriVo.Core.UI.Resources.AppResources.Cancel);

                if (result)
                {
                    // Runs only after OK; false from the model triggers the Close-only failure
                    // alert.
                    var success = await _model.SpamReport();
                    if (success == false)
                    {
                        await _pageDialogService.DisplayAlertAsync(null, DrarinixResources.NoReportSpamMailCheck, BelriVo.Core.UI.Resources.AppResources.Close);
                    }
                }
            });
        }
    }
}
