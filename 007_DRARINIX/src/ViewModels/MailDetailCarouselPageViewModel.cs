/*
 * Extends the shared mail-detail carousel with a menu command and a spam-report command, both
 * acting on whichever detail page sits at the carousel's current position. It also supplies the
 * app's own detail page model and view model for each message id. Detail data is loaded on the
 * thread pool after the view model has been handed back.
 */
using BelriVo.Core;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.ProfileIcon;
using DRARINIX.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;
using Unity;
using AppResources = BelriVo.Core.UI.Resources.AppResources;

namespace DRARINIX.ViewModels
{
    public class MailDetailCarouselPageViewModel : BelriVo.Core.UI.ViewModels.MailDetailCarouselPageViewModel
    {
        private IPageDialogService _pageDialogService;
        private IProfileIconProvider _iconProvider;
        private IFolderDisplayResolver _folderDisplayResolver;
        public DelegateCommand OthersMenuCommand { get; }
        public DelegateCommand SpamMailCommand { get; }

        /// <summary>
        /// Returns null when Position is negative or at or beyond the end of DetailPageViewModels.
        /// For example, with three pages, positions 0 to 2 resolve and 3 gives null. The explicit
        /// cast throws if the item is not this app's IMailDetailPageViewModel.
        /// </summary>
        internal IMailDetailPageViewModel CurrentPageViewModel
        {
            get
            {
                int position = this.Position.Value;
                if (position < 0 || position >= this.DetailPageViewModels.Count) return null;
                return (IMailDetailPageViewModel)this.DetailPageViewModels[position];
            }
        }

        public MailDetailCarouselPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IProfileIconProvider iconProvider, IFolderDisplayResolver folderDisplayResolver) : base(navigationService, pageDialogService, iconProvider, folderDisplayResolver)
        {
            _pageDialogService = pageDialogService;
            _iconProvider = iconProvider;
            _folderDisplayResolver = folderDisplayResolver;

            OthersMenuCommand = new DelegateCommand(() =>
            {
                // The null-conditional call makes the command do nothing when no page is current.
                this.CurrentPageViewModel?.ShowOthersMenuDialog(pageDialogService);
            });

            // Always created; the current page is looked up when the command runs.
            SpamMailCommand = new DelegateCommand(async () =>
            {
                // Does nothing while no page is current or the position is outside the list.
                var page = this.CurrentPageViewModel;
                if (page != null)
                {
                    await page.ShowConfirmSpamReportDialog(pageDialogService);
                }
            });
        }

        /// <summary>
        /// メール詳細ページのViewModelを作成し、メールデータ取得処理を呼び出します
        /// </summary>
        protected override BelriVo.Core.UI.ViewModels.IMailDetailPageViewModel CreateItemViewModel(long msgId)
        {
            var model = new DrarinixMailDetailPageModel(msgId, DataStore, _iconProvider, _folderDisplayResolver);
            // Passing this gives the detail view model a reference back to the carousel.
            var result = new MailDetailPageViewModel(this.NavigationService, _pageDialogService, model, this);
            // Initialize runs on the thread pool and is not awaited, so the view model is returned
            // before its mail data has loaded.
            Task.Run(() => { return model.Initialize(); });
            return result;
        }
    }
}
