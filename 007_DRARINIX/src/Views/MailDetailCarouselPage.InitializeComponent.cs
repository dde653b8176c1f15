/*
 * Builds the mail detail page in code. A page resource dictionary is created first, holding a
 * bottom-tab button style, converters and a template selector. Then comes a grid: its top row
 * holds a horizontal carousel bound to the view model's per-message detail view models, a
 * one-unit-high row holds a separator, and an auto-height row holds four command buttons. The page
 * builds its own resources before any views because the button factory and the per-message view
 * builder look them up by key. Two lookup helpers search the page dictionary and then the
 * application dictionary; on a miss, one returns null and the other throws.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using CarouselView.FormsPlugin.Abstractions;
using BelriVo.Core.Data;
using BelriVo.Core.UI.Converters;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.DataTemplateSelector;
using BelriVo.Core.UI.Effects;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using BelriVo.Core.Utility;
using DRARINIX.Converters;
using DRARINIX.ViewModels;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailDetailCarouselPage : ContentPage, IDestructible, BelriVo.Core.UI.Views.INavigateUpHandler, IDisposable
    {
        /// <summary>
        /// Assigns Resources before adding entries so that the FindStaticResource calls below
        /// already search this dictionary. The font-size and attachment-template lookups fall back
        /// to application resources and yield null if no key matches. BottomTabButtonStyle must be
        /// added before the CreateBottomTabButton calls that read it. The grid has four equal star
        /// columns so each bottom button gets a quarter of the width.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.MergedDictionaries.Add(new MailDetailPageResources());

            var bottomTabButtonStyle = new Style(typeof(Button));
            bottomTabButtonStyle.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(0, 6, 0, 4) });
            bottomTabButtonStyle.Setters.Add(new Setter { Property = Button.ContentLayoutProperty, Value = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Top, 8) });
            bottomTabButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = FindStaticResource("DetailPageBottomTabLabelFontSize") });
            bottomTabButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("ColorTextPrimary") });
            bottomTabButtonStyle.Setters.Add(new Setter { Property = Button.TextTransformProperty, Value = TextTransform.None });
            bottomTabButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ColorContainer") });
            resources.Add("BottomTabButtonStyle", bottomTabButtonStyle);
            resources.Add("flagIconConverter", new MailDetailPageFlagButtonIconConverter());
            resources.Add("mailDetailDataTemplateSelector", new MailDetailDataTemplateSelector
            {
                AttachmentTemplate = (DataTemplate)FindStaticResource("attachmentTemplate"),
            });
            resources.Add("StringIsNotEmptyConverter", new StringIsNotEmptyConverter());

            ViewModelLocator.SetAutowireViewModel(this, true);
            AutomationId = "DRARINIXMailDetailPage";

            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            Carousel = new CustomCarouselView
            {
                StyleId = "Carousel",
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = CarouselViewOrientation.Horizontal,
                InterPageSpacing = 16,
                ShowArrows = false,
            };
            Grid.SetColumnSpan(Carousel, 4);
            Carousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "DetailPageViewModels");
            Carousel.SetBinding(CarouselViewControl.PositionProperty, "Position.Value");
            Carousel.SetBinding(CustomCarouselView.ScrollCompletedCommandProperty, "PageScrollCompletedCommand");
            Carousel.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new CarouselItemTemplate
            {
                parentValues = new object[] { itemTemplate, Carousel, grid, this },
                root = this,
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            Carousel.ItemTemplate = itemTemplate;
            grid.Children.Add(Carousel);

            var separator = new Separator();
            Grid.SetColumnSpan(separator, 4);
            Grid.SetRow(separator, 1);
            grid.Children.Add(separator);

            grid.Children.Add(CreateBottomTabButton(0, "SendForwardButton", "ic_reply", "MailDetailBottomTabReplyForward", "CreateReplyMailCommand"));
            grid.Children.Add(CreateBottomTabButton(1, "FlagButton", "ic_flag", "MailDetailBottomTabFlag", "FlagMailCommand"));
            grid.Children.Add(CreateBottomTabButton(2, "DeleteButton", "ic_delete", "MailDetailBottomTabDelete", "DeleteMailCommand"));
            grid.Children.Add(CreateBottomTabButton(3, "OthersButton", "ic_menu", "MailDetailBottomTabOthers", "OthersMenuCommand"));

            Content = grid;
        }

        private Button CreateBottomTabButton(int column, string automationId, string icon, string textKey, string commandPath)
        {
            // Places one bottom tab in the given column of the auto-height third row; for example,
            // column 2 puts the delete button third from the left.
            var button = new Button();
            Grid.SetColumn(button, column);
            Grid.SetRow(button, 2);
            // The style must already be in the page resources; if it is missing, the lookup
            // returns null and the cast yields a button with no style.
            button.Style = (Style)FindStaticResource("BottomTabButtonStyle");
            button.AutomationId = automationId;
            button.ImageSource = icon;
            // The label is resolved once here through the translation extension, so a later
            // language change does not update it.
            button.Text = Translate(textKey);
            button.SetBinding(Button.CommandProperty, commandPath);
            // A local dynamic resource takes precedence over the style's background setter, so the
            // button still follows ColorContainer.
            button.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");
            button.SetValue(RippleEffect.IsRippleEnabledProperty, true);
            return button;
        }

        private object FindStaticResource(string key)
        {
            // Page-level entries win over application-level entries with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
            {
                return value;
            }

            // A miss returns null instead of throwing, so callers must accept a null style, value
            // or template.
            return null;
        }

        private static string Translate(string key)
        {
            // ProvideValue is called with a null service provider, so the extension must resolve
            // the key from Text alone.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        // Builds the view shown for each message in the carousel.
        private object LoadDataTemplate()
        {
            // Each child is tagged with a ViewType (Header, Content or Footer), which tells the
            // container where that child belongs.
            var container = new SynchronizedScrollContainer
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var bodyWebView = new MessageBodyWebView();
            bodyWebView.SetBinding(MessageBodyWebView.MessageSourceProperty, "WebViewSource.Value");
            // The web view's own scroll bars are turned off, so scrolling is left to the
            // surrounding container.
            bodyWebView.SetValue(MessageBodyWebView.ScrollBarsEnabledProperty, false);
            bodyWebView.SetBinding(MessageBodyWebView.SettingsProperty, "WebViewSettings.Value");
            bodyWebView.SetBinding(MessageBodyWebView.IsLoadingProperty, "IsLoading.Value");
            bodyWebView.SetBinding(MessageBodyWebView.OnLinkClickedCommandProperty, "OnLinkClickedCommand");
            bodyWebView.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Content);
            container.Children.Add(bodyWebView);

            var header = new MailDetailHeaderView();
            header.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Header);
            // FindResource throws KeyNotFoundException if this template is defined in neither the
            // page nor the application resources.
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
            // The attachment footer is shown only when the converter judges the attachment icon
            // string to be non-empty; otherwise it is hidden.
            attachmentContainer.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AttachmentIcon.Value", converter: (IValueConverter)FindResource("StringIsNotEmptyConverter")));
            attachmentContainer.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");

            // The list is filled from DetailItems, and each item's template is picked by the
            // selector registered in InitializeComponent.
            var attachmentList = new UnscrollableListView();
            attachmentList.ItemTemplate = (DataTemplate)FindResource("mailDetailDataTemplateSelector");
            attachmentList.SeparatorColor = Color.Transparent;
            attachmentList.SeparatorVisibility = SeparatorVisibility.None;
            attachmentList.SetBinding(ListView.ItemsSourceProperty, "DetailItems");
            attachmentList.HasUnevenRows = true;
            attachmentContainer.Content = attachmentList;
            container.Children.Add(attachmentContainer);

            var loadingContainer = new ContentView();
            loadingContainer.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Content);
            // The indicator always runs; only this container's visibility, bound to IsDataLoading,
            // decides whether it is shown.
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

            var scrollIndicators = new ScrollIndicatorsView();
            scrollIndicators.SetValue(SynchronizedScrollContainer.ViewTypeProperty, SynchronizedScrollContainer.ViewType.Content);
            container.Children.Add(scrollIndicators);

            return container;
        }

        /// <summary>
        /// Same search order as FindStaticResource, but a miss throws KeyNotFoundException naming
        /// the key instead of returning null, so a missing template or converter fails at view
        /// creation.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
