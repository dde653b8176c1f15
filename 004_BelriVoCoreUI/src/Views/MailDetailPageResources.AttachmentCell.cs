/*
 * Builds one mail attachment row in code. A 40-unit thumbnail and a spinner of the same size share
 * the left slot, and the thumbnail's visibility is AttachmentLoading.Value passed through
 * InvertBoolConverter, so the two switch as loading starts and ends. The file name label follows
 * them in a horizontal clickable layout, inside a rounded frame wrapped in a ContentView that can
 * hide the whole row. Every value is bound by path to the cell's binding context.
 */
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Views;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailDetailPageResources : ResourceDictionary
    {

        /// <summary>
        /// Each call builds a new view tree, so no two rows share view instances.
        /// </summary>
        private object LoadAttachmentCell()
        {
            // Downsampling to 40 in device-independent units decodes the image at its display size
            // rather than at full resolution.
            var thumbnail = new CustomCachedImage
            {
                WidthRequest = 40d,
                HeightRequest = 40d,
                MinimumWidthRequest = 40d,
                MinimumHeightRequest = 40d,
                VerticalOptions = LayoutOptions.Start,
                DownsampleWidth = 40d,
                DownsampleUseDipUnits = true
            };
            thumbnail.SetBinding(VisualElement.RotationProperty, "Rotation.Value");
            thumbnail.SetBinding(CachedImage.SourceProperty, "Thumbnail.Value");
            // Visible only while the spinner's flag is false, through the converter looked up in
            // this dictionary.
            thumbnail.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AttachmentLoading.Value", converter: (IValueConverter)this["InvertBoolConverter"]));
            thumbnail.SetBinding(CachedImage.ErrorCommandProperty, "AttachThumbnailErrorCommand");

            var loadingIndicator = new ActivityIndicator
            {
                WidthRequest = 40d,
                HeightRequest = 40d,
                MinimumWidthRequest = 40d,
                MinimumHeightRequest = 40d,
                VerticalOptions = LayoutOptions.Start
            };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "AttachmentLoading.Value");
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "AttachmentLoading.Value");

            // The size is in the app's dimensions, merged into the theme; TryGetValue searches the
            // merged dictionaries as a static resource lookup does.
            Application.Current.Resources.TryGetValue("DetailPageFileLabelFontSize", out var fileLabelFontSize);
            // The font size cast unboxes the looked-up value, so the key must exist and hold a
            // double, or the cast throws.
            var fileLabel = new Label
            {
                StyleId = "FileLabel",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)fileLabelFontSize
            };
            // A dynamic resource re-reads the color whenever the theme dictionary changes.
            fileLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
            fileLabel.SetBinding(Label.TextProperty, "StringLabel.Value");

            var attachmentLayout = new ClickableStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 8d,
                Padding = new Thickness(8d)
            };
            attachmentLayout.SetValue(ClickableStackLayout.AndroidRippleEffectProperty, ClickableStackLayout.AndroidRipple.Borderless);
            attachmentLayout.SetBinding(ClickableStackLayout.ClickCommandProperty, "SelectAttachmentCommand");
            attachmentLayout.Children.Add(thumbnail);
            attachmentLayout.Children.Add(loadingIndicator);
            attachmentLayout.Children.Add(fileLabel);

            var frame = new Frame
            {
                Padding = new Thickness(0d),
                Margin = new Thickness(16d, 4d),
                HasShadow = false,
                CornerRadius = 2f,
                Content = attachmentLayout
            };
            // Also a dynamic resource, so the frame's background follows theme changes too.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorHeaderBackground");

            var container = new ContentView
            {
                Content = frame
            };
            // Visibility is set on the ContentView because a ViewCell has no IsVisible of its own.
            container.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleCell.Value");

            return new ViewCell
            {
                View = container
            };
        }
    }
}
