/*
 * Extends the core mail-detail view model with disposal and two dialogs, an others menu and a
 * spam-report confirmation. Both are shown through a page dialog service passed in by the caller.
 */
using System;
using System.Threading.Tasks;
using Prism.Services;

namespace DRARINIX.ViewModels
{
    public interface IMailDetailPageViewModel : BelriVo.Core.UI.ViewModels.IMailDetailPageViewModel, IDisposable
    {
        void ShowOthersMenuDialog(IPageDialogService pageDialogService);
        Task ShowConfirmSpamReportDialog(IPageDialogService pageDialogService);
    }
}
