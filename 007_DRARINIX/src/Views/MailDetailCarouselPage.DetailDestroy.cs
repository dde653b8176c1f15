/*
 * Detail page for a mail item that tears down its state when it is destroyed. Destroy first
 * executes MailListView's ViewDisposed command. It then, if the binding context is a
 * MailDetailPageViewModel, clears that view model's reactive values and commands and calls its own
 * Destroy. CanNavigateUp never blocks upward navigation.
 */
using System;
using FFImageLoading.Forms;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriVo.Core.UI.Views;

namespace DRARINIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/MailDetailCarouselPage.xaml")]
    public partial class MailDetailCarouselPage : ContentPage, IDestructible, INavigateUpHandler, IDisposable
    {
        public MailDetailCarouselPage()
        {
            // Builds the controls declared in the compiled XAML, which assigns the named
            // MailListView element that Destroy uses.
            InitializeComponent();
            NavigationPage.SetTitleIcon(this, "MjndMailOnlyLetter.png");
        }

        public void Destroy()
        {
            MailListView.ViewDisposed.Execute(null);

            // When BindingContext is null or another type, only the list command above runs and
            // the view model is left untouched.
            if (BindingContext is BelriVo.Core.UI.ViewModels.MailDetailPageViewModel mailDetailPageViewModel)
            {
                mailDetailPageViewModel.WebViewSource.Value = null;
                mailDetailPageViewModel.WebViewSettings.Value = null;
                mailDetailPageViewModel.IsLoading.Value = false;

                mailDetailPageViewModel.OnLinkClickedCommand = null;
                mailDetailPageViewModel.ProfileIcon.Value = null;
                mailDetailPageViewModel.Subject.Value = null;
                mailDetailPageViewModel.FromDisplayName.Value = null;
                mailDetailPageViewModel.FromAddress.Value = null;
                mailDetailPageViewModel.DestinationsName.Value = null;
                mailDetailPageViewModel.From.Value = null;
                mailDetailPageViewModel.To.Value = null;
                mailDetailPageViewModel.Cc.Value = null;
                mailDetailPageViewModel.Bcc.Value = null;
                mailDetailPageViewModel.Date.Value = null;
                mailDetailPageViewModel.SimpleDate.Value = null;
                // Kind is reset to MessageKind.None instead of null.
                mailDetailPageViewModel.Kind.Value = BelriVo.Core.DataStore.MessageKind.None;
                mailDetailPageViewModel.ToggleAddressDetailVisiblityCommand = null;
                mailDetailPageViewModel.IsAddressDetailVisible.Value = false;
                mailDetailPageViewModel.IsAddressDetailCcVisible.Value = false;
                mailDetailPageViewModel.IsAddressDetailBccVisible.Value = false;
                mailDetailPageViewModel.StatusIcon.Value = null;
                mailDetailPageViewModel.AttachmentIcon.Value = null;
                mailDetailPageViewModel.Flagged.Value = false;

                // The view model's own teardown runs last, after every value above has been reset.
                mailDetailPageViewModel.Destroy();
            }
        }

        public bool CanNavigateUp()
        {
            // Always true, so this page never vetoes navigating up.
            return true;
        }
    }
}
