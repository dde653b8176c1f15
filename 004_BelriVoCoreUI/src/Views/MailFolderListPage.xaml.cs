/*
 * Xamarin.Forms page that passes its appear and disappear notifications, along with itself, to its
 * view model.
 */
using Xamarin.Forms;

using Prism.Mvvm;

using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Views
{
    public partial class MailFolderListPage : ContentPage, IPageChangedHandler
    {
        public MailFolderListPage()
        {
            InitializeComponent();
        }

        #region 共通

        /// <summary>
        /// If BindingContext is null or not a MailFolderListPageViewModel, the cast yields null and
        /// nothing is forwarded.
        /// </summary>
        public void OnPageAppeared()
        {
            (BindingContext as MailFolderListPageViewModel)?.OnPageAppeared(this);
        }

        public void OnPageDisappeared()
        {
            (BindingContext as MailFolderListPageViewModel)?.OnPageDisappeared(this);
        }

        #endregion

    }
}
