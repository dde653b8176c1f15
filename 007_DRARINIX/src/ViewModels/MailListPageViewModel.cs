/*
 * Adds a spam-report flow to the shared mail list view model. Selected mails must exist and the
 * user must confirm, and the model's SpamReport result then decides whether a failure alert
 * appears. An empty selection only shows a short message and never opens the confirmation.
 */
using BelriVo.Core;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;
using DRARINIX.Resources;
using BelriVo.Core.UI.Models;

namespace DRARINIX.ViewModels
{
    public class MailListPageViewModel : BelriVo.Core.UI.ViewModels.MailListPageViewModel
    {
        public MailListPageViewModel() : base()
        {
        }

        public MailListPageViewModel(
            IPageDialogService pageDialogService,
            INavigationService navigationService,
            IMailListPageModel model
            ) : base(pageDialogService, navigationService, model)
        {
        }

        public override async Task SpamReport()
        {
            await _taskFactory.StartNew(async () =>
            {
                if (_model.IsSelectedMailItemsExist() == false)
                {
                    QLMessage.Show(DrarinixResources.ReportSpamSelectedMailNoMailSelectedAlertMessage);
                    return;
                }
                // The dialog has no title; a false result from Cancel skips the report entirely.
                var result = await _pageDialogService.DisplayAlertAsync(null, DrarinixResources.ReportSpamMailCheck, BelriVo.Core.UI.Resources.AppResources.OK, BelriVo.Core.UI.Resources.AppResources.Cancel);

                if (result)
                {
                    var success = await _model.SpamReport();
                    if (success == false)
                    {
                        // A report that returns false is surfaced with a single Close button and
                        // no retry.
                        await _pageDialogService.DisplayAlertAsync(null, DrarinixResources.NoReportSpamMailCheck, BelriVo.Core.UI.Resources.AppResources.Close);
                    }
                }
            });
        }
    }
}
