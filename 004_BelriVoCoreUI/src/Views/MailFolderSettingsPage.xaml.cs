/*
 * A XAML page that forwards its appear and disappear notifications to its view model, passing
 * itself along.
 */
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailFolderSettingsPage : ContentPage, IPageChangedHandler
    {
        public MailFolderSettingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The `as` cast with `?.` means nothing happens when the BindingContext is null or of
        /// another type.
        /// </summary>
        public void OnPageAppeared()
        {
            (BindingContext as MailFolderSettingsPageViewModel)?.OnPageAppeared(this);
        }

        public void OnPageDisappeared()
        {
            (BindingContext as MailFolderSettingsPageViewModel)?.OnPageDisappeared(this);
        }
    }
}
