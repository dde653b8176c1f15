/*
 * Builds in code the visual tree for a mail detail header: a subject row with date and status
 * icons, a sender row with avatar, names and a show/hide button, and a collapsible grid of From,
 * To, Cc, Bcc and Date. Content comes through TemplateBinding, so the tree only shows data when it
 * sits in a control template whose templated parent exposes properties such as Subject, From and
 * IsAddressDetailVisible. Sizes, styles and converters are looked up by FindStaticResource, colors
 * are dynamic resources that follow theme changes, and captions are fixed through Translate when
 * the tree is built.
 */
using BelriVo.Core.UI.CustomViews;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	public partial class MailDetailPageResources : ResourceDictionary
	{
		private sealed partial class MailHeaderTemplate
		{
			/// <summary>
			/// Every call creates a new, unshared tree and returns its root StackLayout. Each
			/// FindStaticResource result is cast straight to double, Style or IValueConverter, so
			/// every key used here must resolve to a value of that type, or the cast throws while
			/// building.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var container = new StackLayout
				{
					Spacing = 8d,
					Padding = new Thickness(16d, 12d, 16d, 0d),
				};
				// A dynamic resource, unlike the static lookups below, is applied again whenever
				// "ColorContainer" changes in scope.
				container.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");

				var subjectGrid = new Grid
				{
					ColumnSpacing = 8d,
					RowSpacing = 8d,
				};
				// The Star column takes whatever width the Auto column (date and icons) leaves. A
				// long subject therefore wraps inside column 0 and does not push the date out of
				// view.
				subjectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				subjectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				subjectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var subjectLabel = new Label
				{
					AutomationId = "Subject",
					VerticalOptions = LayoutOptions.Center,
					FontSize = 18d,
				};
				Grid.SetColumn(subjectLabel, 0);
				subjectLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
				subjectLabel.SetBinding(Label.TextProperty, new TemplateBinding("Subject"));
				subjectGrid.Children.Add(subjectLabel);

				var dateAndIcons = new StackLayout
				{
					Spacing = 4d,
					VerticalOptions = LayoutOptions.Start,
				};
				Grid.SetColumn(dateAndIcons, 1);

				var simpleDateLabel = new Label
				{
					AutomationId = "SimpleDate",
					HorizontalOptions = LayoutOptions.End,
				};
				simpleDateLabel.FontSize = (double)FindStaticResource("DetailPageDateFontSize");
				// The date's color comes from MessageKind through a converter, not from a theme
				// key, so it changes with the kind of message and not with the theme.
				simpleDateLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("MessageKind", converter: (IValueConverter)FindStaticResource("MessageKindToTextColorConverter")));
				simpleDateLabel.SetBinding(Label.TextProperty, new TemplateBinding("SimpleDate"));
				dateAndIcons.Children.Add(simpleDateLabel);

				// The fixed height of 20 matches the 20x20 icons, so the row keeps its height even
				// when every icon is hidden.
				var icons = new StackLayout
				{
					HorizontalOptions = LayoutOptions.End,
					HeightRequest = 20d,
					Spacing = 4d,
					Orientation = StackOrientation.Horizontal,
				};

				var statusIcon = new CustomImage
				{
					AutomationId = "StatusIcon",
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 20d,
					HeightRequest = 20d,
				};
				statusIcon.SetDynamicResource(CustomImage.TintColorProperty, "ColorMessageStatusIcon");
				statusIcon.SetBinding(Image.SourceProperty, new TemplateBinding("StatusIcon"));
				// Visibility reads the same property as the image source, through
				// StringIsNotEmptyConverter. An empty icon name hides the image, and a hidden
				// child takes no space in the horizontal StackLayout.
				statusIcon.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("StatusIcon", converter: (IValueConverter)FindStaticResource("StringIsNotEmptyConverter")));
				icons.Children.Add(statusIcon);

				var attachmentIcon = new CustomImage
				{
					AutomationId = "AttachmentIcon",
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 20d,
					HeightRequest = 20d,
				};
				attachmentIcon.SetDynamicResource(CustomImage.TintColorProperty, "ColorMessageStatusIcon");
				attachmentIcon.SetBinding(Image.SourceProperty, new TemplateBinding("AttachmentIcon"));
				// Same pattern as the status icon: the attachment image shows only when
				// AttachmentIcon is a non-empty string.
				attachmentIcon.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("AttachmentIcon", converter: (IValueConverter)FindStaticResource("StringIsNotEmptyConverter")));
				icons.Children.Add(attachmentIcon);

				var flagIcon = new CustomImage
				{
					AutomationId = "FlagIcon",
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 20d,
					HeightRequest = 20d,
				};
				flagIcon.SetDynamicResource(CustomImage.TintColorProperty, "ColorMessageStatusIcon");
				// Only this icon has a fixed source. Its visibility is bound directly to the
				// boolean Flagged, with no converter.
				flagIcon.Source = "ic_status_flag";
				flagIcon.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Flagged"));
				icons.Children.Add(flagIcon);

				dateAndIcons.Children.Add(icons);
				subjectGrid.Children.Add(dateAndIcons);
				container.Children.Add(subjectGrid);
				// Separates the subject section from the sender section; a second separator closes
				// the header at the end.
				container.Children.Add(new Separator());

				var senderGrid = new Grid
				{
					ColumnSpacing = 0d,
					Padding = new Thickness(0d, 4d, 0d, 4d),
				};
				// The columns hold, in order, the avatar (Auto), the names (Star, taking the
				// remaining width) and the detail button (Auto).
				senderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				senderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				senderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				senderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var profileIcon = new CustomCachedImage
				{
					AutomationId = "ProfileIcon",
					WidthRequest = 40d,
					HeightRequest = 40d,
					VerticalOptions = LayoutOptions.Start,
				};
				Grid.SetColumn(profileIcon, 0);
				profileIcon.SetBinding(CachedImage.SourceProperty, new TemplateBinding("ProfileIcon"));
				var profileTap = new TapGestureRecognizer();
				// Tapping the avatar runs SenderActionCommand with FromAddress as its parameter.
				// The display name below uses the same command but gets its data through
				// ActionDataProperty instead.
				profileTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("SenderActionCommand"));
				profileTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new TemplateBinding("FromAddress"));
				profileIcon.GestureRecognizers.Add(profileTap);
				senderGrid.Children.Add(profileIcon);

				var senderNames = new StackLayout
				{
					Margin = new Thickness(12d, 0d, 4d, 0d),
					VerticalOptions = LayoutOptions.Center,
					Spacing = 2d,
				};
				Grid.SetColumn(senderNames, 1);

				var fromDisplayName = new AddressActionLabel
				{
					AutomationId = "FromDisplayName",
				};
				fromDisplayName.FontSize = (double)FindStaticResource("DetailPageActionLabelFontSize");
				fromDisplayName.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
				fromDisplayName.SetBinding(Label.TextProperty, new TemplateBinding("FromDisplayName"));
				// MaxLines 1 with TailTruncation keeps a long sender name on one line, ending in
				// an ellipsis, so the Auto button column keeps its width.
				fromDisplayName.SetValue(CustomLabel.MaxLinesProperty, 1);
				fromDisplayName.LineBreakMode = LineBreakMode.TailTruncation;
				// The display name takes AddressDetailFromActionData and SenderActionCommand. The
				// detail labels below take AddressDetailActionData and AddressActionCommand, so
				// the two kinds of label can act differently.
				fromDisplayName.SetBinding(AddressActionLabel.ActionDataProperty, new TemplateBinding("AddressDetailFromActionData"));
				fromDisplayName.SetBinding(AddressActionLabel.ActionCommandProperty, new TemplateBinding("SenderActionCommand"));
				fromDisplayName.SetDynamicResource(AddressActionLabel.ActionAddressTextColorProperty, "ColorTextPrimary");
				fromDisplayName.SetDynamicResource(AddressActionLabel.ActionPressedBackgroundColorProperty, "ColorFocused");
				senderNames.Children.Add(fromDisplayName);

				var destinations = new CustomLabel
				{
					AutomationId = "Destinations",
				};
				destinations.SetValue(CustomLabel.MaxLinesProperty, 1);
				destinations.FontSize = (double)FindStaticResource("DetailPageAddressDetailLabelFontSize");
				destinations.LineBreakMode = LineBreakMode.TailTruncation;
				// DestinationsName is shown as a one-line summary under the sender. The full To,
				// Cc and Bcc lists appear only in the detail grid.
				destinations.SetBinding(Label.TextProperty, new TemplateBinding("DestinationsName"));
				destinations.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
				senderNames.Children.Add(destinations);

				senderGrid.Children.Add(senderNames);

				var addressDetailButton = new Button();
				Grid.SetColumn(addressDetailButton, 2);
				addressDetailButton.Style = (Style)FindStaticResource("OutlineRoundButtonStyle");
				addressDetailButton.AutomationId = "AddressDetailButton";
				addressDetailButton.FontSize = (double)FindStaticResource("DetailPageDetailButtonFontSize");
				addressDetailButton.HeightRequest = 36d;
				addressDetailButton.Margin = new Thickness(0d, 2d, 0d, 0d);
				addressDetailButton.VerticalOptions = LayoutOptions.Start;
				// This is the base caption. The DataTrigger below replaces it while the detail
				// grid is open.
				addressDetailButton.Text = Translate("MailDetailFromDetailShow");
				// The button changes nothing in the view itself. The command is expected to flip
				// IsAddressDetailVisible on the templated parent, which both the trigger and the
				// detail grid read.
				addressDetailButton.SetBinding(Button.CommandProperty, new TemplateBinding("ToggleAddressDetailVisiblityCommand"));
				// While IsAddressDetailVisible matches "True", the setter swaps in the hide
				// caption. When the condition stops holding, the trigger removes the setter and
				// the text returns to the show caption.
				var detailVisibleTrigger = new DataTrigger(typeof(Button))
				{
					Binding = new TemplateBinding("IsAddressDetailVisible"),
					Value = "True",
				};
				detailVisibleTrigger.Setters.Add(new Setter
				{
					Property = Button.TextProperty,
					Value = Translate("MailDetailFromDetailHide"),
				});
				addressDetailButton.Triggers.Add(detailVisibleTrigger);
				senderGrid.Children.Add(addressDetailButton);

				container.Children.Add(senderGrid);

				// RowSpacing is 0 so that a hidden Cc or Bcc row, whose Auto height collapses to
				// zero, leaves no gap. Space between rows comes from margins on the captions and
				// values instead.
				var addressDetail = new Grid
				{
					AutomationId = "AddressDetailContainer",
					ColumnSpacing = 8d,
					RowSpacing = 0d,
				};
				// The whole grid hides with one binding, so its rows need no visibility of their
				// own, except Cc and Bcc below.
				addressDetail.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsAddressDetailVisible"));
				// Captions go in the Auto column and values in the Star column. The five Auto rows
				// hold From, To, Cc, Bcc and Date, at indexes 0 to 4.
				addressDetail.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				addressDetail.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				addressDetail.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				addressDetail.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				addressDetail.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				addressDetail.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				addressDetail.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				// In each row the caption's top margin is 2 more than its value's: here 2 against
				// 0, and in the later rows 6 against 4. This lowers each caption by 2 so it lines
				// up with its value, whose font size comes from a different key.
				var fromCaption = new Label
				{
					Margin = new Thickness(0d, 2d, 0d, 0d),
				};
				Grid.SetColumn(fromCaption, 0);
				Grid.SetRow(fromCaption, 0);
				fromCaption.FontSize = (double)FindStaticResource("DetailPageAddressDetailLabelFontSize");
				fromCaption.SetDynamicResource(Label.TextColorProperty, "ColorTextSecondary");
				fromCaption.Text = Translate("MailDetailFromLabel");
				addressDetail.Children.Add(fromCaption);

				var fromLabel = new AddressActionLabel
				{
					AutomationId = "From",
					HorizontalOptions = LayoutOptions.Start,
				};
				Grid.SetColumn(fromLabel, 1);
				Grid.SetRow(fromLabel, 0);
				fromLabel.FontSize = (double)FindStaticResource("DetailPageAddressActionLabelFontSize");
				fromLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
				fromLabel.SetBinding(Label.TextProperty, new TemplateBinding("From"));
				// All four address labels share AddressDetailActionData and AddressActionCommand.
				// What a tap does is therefore up to the command and the label's own text, not to
				// a different binding for each row.
				fromLabel.SetBinding(AddressActionLabel.ActionDataProperty, new TemplateBinding("AddressDetailActionData"));
				fromLabel.SetBinding(AddressActionLabel.ActionCommandProperty, new TemplateBinding("AddressActionCommand"));
				fromLabel.SetDynamicResource(AddressActionLabel.ActionAddressTextColorProperty, "ColorAddressText");
				fromLabel.SetDynamicResource(AddressActionLabel.ActionPressedBackgroundColorProperty, "ColorFocused");
				addressDetail.Children.Add(fromLabel);

				var toCaption = new Label
				{
					Margin = new Thickness(0d, 6d, 0d, 0d),
				};
				Grid.SetColumn(toCaption, 0);
				Grid.SetRow(toCaption, 1);
				toCaption.FontSize = (double)FindStaticResource("DetailPageAddressDetailLabelFontSize");
				toCaption.SetDynamicResource(Label.TextColorProperty, "ColorTextSecondary");
				toCaption.Text = Translate("MailDetailToLabel");
				addressDetail.Children.Add(toCaption);

				var toLabel = new AddressActionLabel
				{
					AutomationId = "To",
					Margin = new Thickness(0d, 4d, 0d, 0d),
					HorizontalOptions = LayoutOptions.Start,
				};
				Grid.SetColumn(toLabel, 1);
				Grid.SetRow(toLabel, 1);
				toLabel.FontSize = (double)FindStaticResource("DetailPageAddressActionLabelFontSize");
				toLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
				// Same setup as the From row, one row down: row 1, caption margin 6, value margin
				// 4.
				toLabel.SetBinding(Label.TextProperty, new TemplateBinding("To"));
				toLabel.SetBinding(AddressActionLabel.ActionDataProperty, new TemplateBinding("AddressDetailActionData"));
				toLabel.SetBinding(AddressActionLabel.ActionCommandProperty, new TemplateBinding("AddressActionCommand"));
				toLabel.SetDynamicResource(AddressActionLabel.ActionAddressTextColorProperty, "ColorAddressText");
				toLabel.SetDynamicResource(AddressActionLabel.ActionPressedBackgroundColorProperty, "ColorFocused");
				addressDetail.Children.Add(toLabel);

				var ccCaption = new Label
				{
					Margin = new Thickness(0d, 6d, 0d, 0d),
				};
				Grid.SetColumn(ccCaption, 0);
				Grid.SetRow(ccCaption, 2);
				ccCaption.FontSize = (double)FindStaticResource("DetailPageAddressDetailLabelFontSize");
				ccCaption.SetDynamicResource(Label.TextColorProperty, "ColorTextSecondary");
				ccCaption.Text = Translate("MailDetailCcLabel");
				// The caption and its value bind to the same flag, so the whole Cc row appears or
				// disappears together. If only one were bound, a lone caption or value would be
				// left behind.
				ccCaption.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsAddressDetailCcVisible"));
				addressDetail.Children.Add(ccCaption);

				var ccLabel = new AddressActionLabel
				{
					AutomationId = "Cc",
					Margin = new Thickness(0d, 4d, 0d, 0d),
					HorizontalOptions = LayoutOptions.Start,
				};
				Grid.SetColumn(ccLabel, 1);
				Grid.SetRow(ccLabel, 2);
				ccLabel.FontSize = (double)FindStaticResource("DetailPageAddressActionLabelFontSize");
				ccLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
				ccLabel.SetBinding(Label.TextProperty, new TemplateBinding("Cc"));
				ccLabel.SetBinding(AddressActionLabel.ActionDataProperty, new TemplateBinding("AddressDetailActionData"));
				ccLabel.SetBinding(AddressActionLabel.ActionCommandProperty, new TemplateBinding("AddressActionCommand"));
				ccLabel.SetDynamicResource(AddressActionLabel.ActionAddressTextColorProperty, "ColorAddressText");
				ccLabel.SetDynamicResource(AddressActionLabel.ActionPressedBackgroundColorProperty, "ColorFocused");
				ccLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsAddressDetailCcVisible"));
				addressDetail.Children.Add(ccLabel);

				var bccCaption = new Label
				{
					Margin = new Thickness(0d, 6d, 0d, 0d),
				};
				Grid.SetColumn(bccCaption, 0);
				Grid.SetRow(bccCaption, 3);
				bccCaption.FontSize = (double)FindStaticResource("DetailPageAddressDetailLabelFontSize");
				bccCaption.SetDynamicResource(Label.TextColorProperty, "ColorTextSecondary");
				bccCaption.Text = Translate("MailDetailBccLabel");
				// The Bcc row follows the same pattern as Cc, using IsAddressDetailBccVisible and
				// row 3.
				bccCaption.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsAddressDetailBccVisible"));
				addressDetail.Children.Add(bccCaption);

				var bccLabel = new AddressActionLabel
				{
					AutomationId = "Bcc",
					Margin = new Thickness(0d, 4d, 0d, 0d),
					HorizontalOptions = LayoutOptions.Start,
				};
				Grid.SetColumn(bccLabel, 1);
				Grid.SetRow(bccLabel, 3);
				bccLabel.FontSize = (double)FindStaticResource("DetailPageAddressActionLabelFontSize");
				bccLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
				bccLabel.SetBinding(Label.TextProperty, new TemplateBinding("Bcc"));
				bccLabel.SetBinding(AddressActionLabel.ActionDataProperty, new TemplateBinding("AddressDetailActionData"));
				bccLabel.SetBinding(AddressActionLabel.ActionCommandProperty, new TemplateBinding("AddressActionCommand"));
				bccLabel.SetDynamicResource(AddressActionLabel.ActionAddressTextColorProperty, "ColorAddressText");
				bccLabel.SetDynamicResource(AddressActionLabel.ActionPressedBackgroundColorProperty, "ColorFocused");
				bccLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsAddressDetailBccVisible"));
				addressDetail.Children.Add(bccLabel);

				var dateCaption = new Label
				{
					Margin = new Thickness(0d, 6d, 0d, 0d),
				};
				Grid.SetColumn(dateCaption, 0);
				Grid.SetRow(dateCaption, 4);
				dateCaption.FontSize = (double)FindStaticResource("DetailPageAddressDetailLabelFontSize");
				dateCaption.SetDynamicResource(Label.TextColorProperty, "ColorTextSecondary");
				dateCaption.Text = Translate("MailDetailDateLabel");
				addressDetail.Children.Add(dateCaption);

				// The date is a plain CustomLabel with no action command, so it cannot be tapped
				// like the address rows.
				var dateLabel = new CustomLabel
				{
					AutomationId = "Date",
					Margin = new Thickness(0d, 4d, 0d, 0d),
				};
				Grid.SetColumn(dateLabel, 1);
				Grid.SetRow(dateLabel, 4);
				dateLabel.FontSize = (double)FindStaticResource("DetailPageAddressActionLabelFontSize");
				dateLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
				dateLabel.SetBinding(Label.TextProperty, new TemplateBinding("Date"));
				addressDetail.Children.Add(dateLabel);

				container.Children.Add(addressDetail);
				container.Children.Add(new Separator());
				// The root is returned as object, and the caller uses it as the template's
				// content.
				return container;
			}

			/// <summary>
			/// Searches parentValues in order and returns the first match, from either a
			/// ResourceDictionary or a VisualElement's Resources, so earlier entries win over later
			/// ones. If parentValues is null or has no match, it falls back to the application's
			/// resources. It returns null when the key is found nowhere or no Application is
			/// current.
			/// </summary>
			object FindStaticResource(string key)
			{
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
							return dictionaryValue;
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var elementValue))
							return elementValue;
					}
				}
				object applicationValue = null;
				// The null-conditional calls skip the lookup when there is no current Application
				// or it has no Resources. A miss leaves applicationValue null, since TryGetValue
				// sets its out value to default.
				Application.Current?.Resources?.TryGetValue(key, out applicationValue);
				return applicationValue;
			}

			static string Translate(string key)
			{
				// The extension is called with a null service provider and its result is cast to
				// string. The text is fixed when the tree is built, so later language changes do
				// not reach existing headers.
				return (string)new TranslateExtension { Text = key }.ProvideValue(null);
			}
		}
	}
}
