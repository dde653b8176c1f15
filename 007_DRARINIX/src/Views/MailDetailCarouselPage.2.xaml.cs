using System;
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
            var button = new Button();
            Grid.SetColumn(button, column);
            // Row 2 is the Auto-height row below the one-pixel separator.
            Grid.SetRow(button, 2);
            // The style is registered in InitializeComponent before any button is created;
            // building a button earlier would leave Style null.
            button.Style = (Style)FindStaticResource("BottomTabButtonStyle");
            button.AutomationId = automationId;
            button.ImageSource = icon;
            button.Text = Translate(textKey);
            button.SetBinding(Button.CommandProperty, commandPath);
            // This repeats the style's background setter so the themed colour follows changes to
            // the theme resource.
            button.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");
            button.SetValue(RippleEffect.IsRippleEnabledProperty, true);
            return button;
        }

        /// <summary>
        /// Looks in the page's own dictionary first, which includes merged dictionaries, then in
        /// application resources. It returns null when the key is in neither, so callers that cast
        /// the result get null instead of an exception.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        private static string Translate(string key)
        {
            // The text is resolved once here, with no service provider, so it does not refresh if
            // the language changes later.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
