using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Views;
using DRARINIX.ViewModels;
using Prism.Navigation;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
#if false // MailDetailCarouselPage.2.xaml.cs carries the attribute
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class MailDetailCarouselPage : ContentPage, IDestructible, BelriVo.Core.UI.Views.INavigateUpHandler
    {
#if false // constructor and Destroy are in MailDetailCarouselPage.xaml.cs; INavigateUpHandler has no OnNavigateUp
        public MailDetailCarouselPage()
        {
            InitializeComponent();
        }

        void IDestructible.Destroy()
        {
            ((IDestructible)BindingContext)?.Destroy();
        }

        void INavigateUpHandler.OnNavigateUp()
        {
            ((INavigateUpHandler)BindingContext)?.OnNavigateUp();
        }
#endif

        // Builds the view shown for each message in the carousel.
        private object LoadDataTemplate()
        {
            // Each call returns a fresh container whose bindings resolve against the carousel
            // item's BindingContext, so every message page gets its own view tree.
            var container = new SynchronizedScrollContainer
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var bodyWebView = new MessageBodyWebView();
            // Binding paths end in ".Value" because the view model exposes reactive properties;
            // binding to the property object itself would not update the view.
            bodyWebView.SetBinding(MessageBodyWebView.MessageSourceProperty, "WebViewSource.Value");
            // Scroll bars are turned off on the web view because scrolling is handled by the
            // surrounding container, which uses the ViewType attached property to place each
            // child.
            bodyWebView.SetValue(MessageBodyWebView.ScrollBarsEnabledProperty, false);
            bodyWebView.SetBinding(MessageBodyWebView.SettingsProperty, "WebViewSettings.Value");
            bodyWebView.SetBinding(MessageBodyWebView.IsLoadingProperty, "IsLoading.Value");
            bodyWebView.SetBinding(MessageBodyWebView.OnLinkClickedCommandProperty, "OnLinkClickedCommand");
            // The body, the loading overlay and the scroll indicators are all tagged as Content,
            // while the header and attachments are tagged as Header and Footer around it.
            bodyWebView.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Content);
            container.Children.Add(bodyWebView);

            var header = new MailDetailHeaderView();
            header.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Header);
            // FindResource throws when the key is missing, so a missing template or converter
            // fails while the view is being built rather than showing an empty header.
            header.ControlTemplate = (ControlTemplate)FindResource("MailDetailHeaderTemplate");
            header.SetBinding(MailDetailHeaderView.ProfileIconProperty, "ProfileIcon.Value");
            header.SetBinding(MailDetailHeaderView.SubjectProperty, "Subject.Value");
            header.SetBinding(MailDetailHeaderView.FromDisplayNameProperty, "FromDisplayName.Value");
            header.SetBinding(MailDetailHeaderView.FromAddressProperty, "FromAddress.Value");
            header.SetBinding(MailDetailHeaderView.DestinationsNameProperty, "DestinationsName.Value");
            header.SetBinding(MailDetailHeaderView.FromProperty, "From.Value");
            header.SetBinding(MailDetailHeaderView.ToProperty, "To.Value");
            header.SetBinding(MailDetailHeaderView.CcProperty, "Cc.Value");
            header.SetBinding(MailDetailHeaderView.BccProperty, "Bcc.Value");
            header.SetBinding(MailDetailHeaderView.DateProperty, "Date.Value");
            header.SetBinding(MailDetailHeaderView.SimpleDateProperty, "SimpleDate.Value");
            header.SetBinding(MailDetailHeaderView.MessageKindProperty, "Kind.Value");
            header.SetBinding(MailDetailHeaderView.ToggleAddressDetailVisiblityCommandProperty, "ToggleAddressDetailVisiblityCommand");
            header.SetBinding(MailDetailHeaderView.IsAddressDetailVisibleProperty, "IsAddressDetailVisible.Value");
            header.SetBinding(MailDetailHeaderView.IsAddressDetailCcVisibleProperty, "IsAddressDetailCcVisible.Value");
            header.SetBinding(MailDetailHeaderView.IsAddressDetailBccVisibleProperty, "IsAddressDetailBccVisible.Value");
            header.SetBinding(MailDetailHeaderView.StatusIconProperty, "StatusIcon.Value");
            header.SetBinding(MailDetailHeaderView.AttachmentIconProperty, "AttachmentIcon.Value");
            header.SetBinding(MailDetailHeaderView.FlaggedProperty, "Flagged.Value");
            header.SetBinding(MailDetailHeaderView.SenderActionCommandProperty, "SenderActionCommand");
            header.SetBinding(MailDetailHeaderView.AddressDetailFromActionDataProperty, "AddressDetailFromActionData.Value");
            header.SetBinding(MailDetailHeaderView.AddressDetailActionDataProperty, "AddressDetailActionData.Value");
            header.SetBinding(MailDetailHeaderView.AddressActionCommandProperty, "AddressActionCommand");
            container.Children.Add(header);

            var attachmentContainer = new ContentView();
            attachmentContainer.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Footer);
            attachmentContainer.Padding = new Thickness(0, 4, 0, 12);
            // The attachment area is shown only when AttachmentIcon holds a non-empty string, so
            // messages without attachments get no empty footer.
            attachmentContainer.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AttachmentIcon.Value", converter: (IValueConverter)FindResource("StringIsNotEmptyConverter")));
            attachmentContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");

            // The list does not scroll by itself, so the outer container's scrolling covers the
            // attachments too.
            var attachmentList = new UnscrollableListView();
            attachmentList.ItemTemplate = (DataTemplate)FindResource("mailDetailDataTemplateSelector");
            attachmentList.SeparatorColor = Color.Transparent;
            attachmentList.SeparatorVisibility = SeparatorVisibility.None;
            attachmentList.SetBinding(ListView.ItemsSourceProperty, "DetailItems");
            // Uneven rows let each template chosen by the selector keep its own height.
            attachmentList.HasUnevenRows = true;
            attachmentContainer.Content = attachmentList;
            container.Children.Add(attachmentContainer);

            var loadingContainer = new ContentView();
            loadingContainer.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Content);
            // The overlay is shown only while IsDataLoading is true. The indicator keeps running,
            // and only this binding hides it.
            loadingContainer.SetBinding(VisualElement.IsVisibleProperty, "IsDataLoading.Value");

            var bodyLoadingIndicator = new ActivityIndicator
            {
                StyleId = "bodyLoadingIndicator",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true,
                IsRunning = true,
            };
            loadingContainer.Content = bodyLoadingIndicator;
            container.Children.Add(loadingContainer);

            // Added last, so within the Content group it comes after the body and the loading
            // overlay.
            var scrollIndicators = new ScrollIndicatorsView();
            scrollIndicators.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Content);
            container.Children.Add(scrollIndicators);

            return container;
        }

        private object FindResource(string key)
        {
            // Page resources are checked first, so a page-level key with the same name as an
            // application-level key overrides it.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // Application.Current can be null, for example outside a running app, so its resources
            // are checked only if it exists.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
