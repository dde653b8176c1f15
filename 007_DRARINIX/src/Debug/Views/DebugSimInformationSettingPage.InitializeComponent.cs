/*
 * Builds the SIM debug settings page in code rather than XAML. It registers two converters as page
 * resources, then stacks four labelled radio-button groups (phone number, IMSI, country code, SIM
 * state), with separators between them, inside a scroll view that fills an absolute layout. Each
 * group's selected index and each option's text and command are bound by path string against
 * whatever BindingContext the page receives.
 */
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Views;
using DRARINIX.Debug.Converters;
using DRARINIX.Debug.ViewModels;
using Reactive.Bindings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using InputKit = Plugin.InputKit.Shared.Controls;

namespace DRARINIX.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugSimInformationSettingPage : ContentPage, IPageChangedHandler
    {
        private void InitializeComponent()
        {
            var deviceSimValueConverter = new StringToDeviceSimValueConverter();
            var customSimValueConverter = new StringToCustomSimValueConverter();
            Resources = new ResourceDictionary
            {
                { "StringToDeviceSimValueConverter", deviceSimValueConverter },
                { "StringToCustomSimValueConverter", customSimValueConverter },
            };
            Title = "SIMの設定";

            var stack = new StackLayout
            {
                Padding = new Thickness(16, 0),
                Spacing = 0,
            };

            stack.Children.Add(CreateSectionLabel("電話番号"));
            stack.Children.Add(CreateSimGroup(
                "Line1NumberSelectedIndex.Value",
                "Line1Numberを使用", "DeviceLine1Number.Value", deviceSimValueConverter,
                "電話番号を直接入力", "DebugLine1NumberCommand", "CustomLine1Number.Value", customSimValueConverter));
            stack.Children.Add(CreateSeparator());

            stack.Children.Add(CreateSectionLabel("IMSI"));
            stack.Children.Add(CreateSimGroup(
                "SubscriberIdSelectedIndex.Value",
                "SubscriberIdを使用", "DeviceSubscriberId.Value", deviceSimValueConverter,
                "IMSIを直接入力", "DebugSubscriberIdCommand", "CustomSubscriberId.Value", customSimValueConverter));
            stack.Children.Add(CreateSeparator());

            stack.Children.Add(CreateSectionLabel("国コード（大文字・小文字の区別なし）"));
            stack.Children.Add(CreateSimGroup(
                "SimCountryIsoSelectedIndex.Value",
                "SimCountryIsoを使用", "DeviceSimCountryIso.Value", deviceSimValueConverter,
                "国コードを直接入力", "DebugSimCountryIsoCommand", "CustomSimCountryIso.Value", customSimValueConverter));
            stack.Children.Add(CreateSeparator());

            stack.Children.Add(CreateSectionLabel("SIMの状態"));
            stack.Children.Add(CreateSimGroup(
                "SimStateSelectedIndex.Value",
                "端末に従う", "DeviceSimState.Value", deviceSimValueConverter,
                "SIMの状態を指定", "DebugSimStateCommand", "CustomSimState.Value", customSimValueConverter));

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = stack,
            };
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));

            var root = new AbsoluteLayout();
            root.Children.Add(scrollView);
            Content = root;
        }

        private static Label CreateSectionLabel(string text)
        {
            var label = new Label
            {
                Margin = new Thickness(0, 16),
                FontSize = 14,
                Text = text,
            };
            // A dynamic resource rather than a fixed colour, so the label follows any later change
            // to that resource key.
            label.SetDynamicResource(Label.TextColorProperty, "ColorSectionText");
            return label;
        }

        private static Separator CreateSeparator()
        {
            // The negative horizontal margin cancels the stack's 16-unit side padding, so each
            // separator spans the full page width.
            return new Separator { Margin = new Thickness(-16, 0) };
        }

        private static InputKit.RadioButtonGroupView CreateSimGroup(
            string selectedIndexPath,
            string deviceTitle, string deviceValuePath, IValueConverter deviceConverter,
            string customTitle, string customCommandPath, string customValuePath, IValueConverter customConverter)
        {
            var group = new InputKit.RadioButtonGroupView
            {
                Padding = new Thickness(4, 0, 0, 16),
                Spacing = 16,
            };
            // Children are added device first, then custom, so a selected index of 0 means the
            // device value and 1 means the custom value.
            group.SetBinding(InputKit.RadioButtonGroupView.SelectedIndexProperty, selectedIndexPath);

            group.Children.Add(CreateSimOption(deviceTitle, deviceValuePath, deviceConverter, null, 0));
            // Only the custom option receives a command path; its -2 text spacing tightens the
            // value line under the title, while the device option uses 0.
            group.Children.Add(CreateSimOption(customTitle, customValuePath, customConverter, customCommandPath, -2));
            return group;
        }

        private static InputKit.RadioButton CreateSimOption(string title, string valuePath, IValueConverter converter, string commandPath, double textSpacing)
        {
            var option = new InputKit.RadioButton { Spacing = 20 };
            // A null path skips the ClickCommand binding, leaving that option without a command.
            if (commandPath != null)
            {
                option.SetBinding(InputKit.RadioButton.ClickCommandProperty, commandPath);
            }

            var texts = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = textSpacing,
                Orientation = StackOrientation.Vertical,
            };

            var titleLabel = new Label
            {
                FontSize = 16,
                Text = title,
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
            texts.Children.Add(titleLabel);

            var valueLabel = new Label { FontSize = 16 };
            // The per-option converter turns the bound string into the displayed text.
            valueLabel.SetBinding(Label.TextProperty, valuePath, converter: converter);
            valueLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextSecondary");
            texts.Children.Add(valueLabel);

            option.Children.Add(texts);
            return option;
        }
    }
}
