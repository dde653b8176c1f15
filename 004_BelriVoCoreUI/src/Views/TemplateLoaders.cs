using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    // The fields that the template-building pieces of these pages read: the objects above the
    // template (the page, its list, its resources), searched for names and resources.

    public partial class MailDetailPageResources
    {
        private sealed partial class MailHeaderTemplate
        {
            internal object[] parentValues;
        }
    }

    public partial class MailListPage
    {
        private sealed partial class FooterTemplateLoader
        {
            internal object[] parentValues;
        }
    }

    public partial class MailGroupPage
    {
        /// <summary>Builds the list footer through the page's LoadDataTemplate.</summary>
        private sealed class FooterTemplateLoader
        {
            internal object[] parentValues;
            internal MailGroupPage root;

            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }

        /// <summary>Builds one mail group row: icon, sender, date, subject and preview.</summary>
        private sealed class ItemTemplateLoader
        {
            internal object[] parentValues;
            internal MailGroupPage root;

            internal object LoadDataTemplate()
            {
                var icon = new Image { WidthRequest = 40, HeightRequest = 40, VerticalOptions = LayoutOptions.Start };
                icon.SetBinding(Image.SourceProperty, "ProfileIcon.Value");
                var name = new Label { FontSize = 16, LineBreakMode = LineBreakMode.TailTruncation, HorizontalOptions = LayoutOptions.FillAndExpand };
                name.Style = (Style)root.Resources["MailGroupItemLabelStyle"];
                name.SetBinding(Label.TextProperty, "Name");
                var date = new Label { FontSize = 12 };
                date.SetBinding(Label.TextProperty, "Date");
                var subject = new Label { FontSize = 14, LineBreakMode = LineBreakMode.TailTruncation };
                subject.Style = (Style)root.Resources["MailGroupItemLabelStyle"];
                subject.SetBinding(Label.TextProperty, "Subject");
                var preview = new Label { FontSize = 13, MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
                preview.Style = (Style)root.Resources["MailGroupItemBodyPreviewLabelStyle"];
                preview.SetBinding(Label.TextProperty, "BodyPreview.Value");
                var header = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { name, date } };
                var text = new StackLayout { Spacing = 2, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { header, subject, preview } };
                var row = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(16, 8), Spacing = 12, Children = { icon, text } };
                return new ViewCell { View = row };
            }
        }

    }
}
