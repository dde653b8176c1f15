/*
 * Builds, in code, the cell used for each row of the mail list: a swipe view wraps a grid holding
 * a selection checkbox and a card with a header, a status row, a body preview and two action
 * buttons. Plain bindings resolve against the cell's own item, while those given this page as
 * source read the page's selection-mode flag. When selection mode is on, swiping is off, the swipe
 * view ignores input, the checkbox shows, the card is offset and the buttons are disabled. Shared
 * helpers build the status icons and action buttons, and look up resources in the page first and
 * then in the application.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.Triggers;
using BelriVo.Core.UI.ViewModels;
using FFImageLoading.Forms;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SwipeView = BelriVo.Core.UI.CustomViews.SwipeView;

namespace BelriVo.Core.UI.Views
{
    public partial class MailListPage : ContentPage, ITabbedPageChild, IDestructible, INavigateUpHandler, IPageChangedHandler, IDisposable, INavigationAware
    {
        /// <summary>
        /// Starts at BindingContext because bindings using this path take the page as source, not
        /// the cell's item, so every cell follows the one page-level flag.
        /// </summary>
        private const string SelectionModePath = "BindingContext.IsSelectionMode.Value";

        /// <summary>
        /// Each call builds a new, separate tree of views, so no view is shared between cells.
        /// </summary>
        private object CreateMailItemCell()
        {
            var cell = new ViewCell();

            var swipeView = new SwipeView();
            swipeView.SetBinding(SwipeView.RemoveCommandProperty, "RemoveCommand");
            swipeView.SetBinding(SwipeView.QueryRemoveFuncProperty, "QueryRemoveFunc");
            swipeView.SetBinding(SwipeView.TapCommandProperty, "SelectCommand");
            // The flag goes through InvertBoolConverter, so swiping is enabled only while
            // selection mode is off.
            swipeView.SetBinding(SwipeView.IsSwipeEnabledProperty, new Binding(SelectionModePath, converter: (IValueConverter)GetStaticResource("InvertBoolConverter"), source: this));
            // Bound to the flag without inversion, so the swipe view becomes input transparent
            // exactly when selection mode is on.
            swipeView.SetBinding(VisualElement.InputTransparentProperty, new Binding(SelectionModePath, source: this));

            var rootGrid = new Grid();
            // The grid only arranges its children and has no background, so a headless layout can
            // drop its native view without changing what is drawn.
            CompressedLayout.SetIsHeadless(rootGrid, true);

            var checkBox = new CheckBox
            {
                Margin = new Thickness(12, 0, 0, 0),
            };
            // Two-way state lives on the item's IsSelected, so checking a box writes back to the
            // row's own selection value.
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected.Value");
            checkBox.SetBinding(VisualElement.IsVisibleProperty, new Binding(SelectionModePath, source: this));
            rootGrid.Children.Add(checkBox);

            var card = new StackLayout
            {
                AutomationId = "Card",
                Spacing = 4,
            };
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorContainer");

            // Fires when the page's selection flag matches True; the enter action shifts the card
            // by 56, clearing space for the checkbox (12 margin plus its width) that is visible in
            // that mode, and the exit action runs when the flag turns off.
            var selectionTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding(SelectionModePath, source: this),
                Value = "True",
            };
            selectionTrigger.EnterActions.Add(new OffsetTriggerEnterAction { Offset = 56 });
            selectionTrigger.ExitActions.Add(new OffsetTriggerExitAction());
            card.Triggers.Add(selectionTrigger);

            // Added first, so the separator sits above each card's header.
            card.Children.Add(new Separator());

            // Header: sender icon, name and date
            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(24) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
                ColumnSpacing = 8,
                Padding = new Thickness(16, 8, 16, 2),
            };
            // Same reason as the root grid: a layout with no visuals of its own.
            CompressedLayout.SetIsHeadless(headerGrid, true);

            var profileImage = new CustomCachedImage
            {
                AutomationId = "Rect_Image",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24,
                HeightRequest = 24,
            };
            // The first column is a fixed 24, matching the 24 by 24 image; the name takes the star
            // column and the date the auto column, so a long name truncates rather than pushing
            // the date off.
            Grid.SetColumn(profileImage, 0);
            profileImage.SetBinding(CachedImage.SourceProperty, "ProfileIcon.Value");
            headerGrid.Children.Add(profileImage);

            var nameLabel = new Label
            {
                Style = (Style)GetStaticResource("MailListItemLabelStyle"),
                AutomationId = "Name",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, "Name");
            // The font-size keys must resolve: unboxing a null from GetStaticResource to double
            // throws.
            nameLabel.FontSize = (double)GetStaticResource("MailListFromFontSize");
            nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
            nameLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
            headerGrid.Children.Add(nameLabel);

            var dateLabel = new Label
            {
                Style = (Style)GetStaticResource("MailListItemLabelStyle"),
                AutomationId = "Date",
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(dateLabel, 2);
            dateLabel.FontSize = (double)GetStaticResource("MailListDateFontSize");
            // The date's color depends on the item's MessageKind through a converter; the text
            // itself is bound to Date.
            dateLabel.SetBinding(Label.TextColorProperty, new Binding("MessageKind", converter: (IValueConverter)GetStaticResource("MessageKindToTextColorConverter")));
            dateLabel.SetBinding(Label.TextProperty, "Date");
            dateLabel.MaxLines = 1;
            headerGrid.Children.Add(dateLabel);

            card.Children.Add(headerGrid);

            // Status row: unread badge, subject and status icons
            var statusRow = new StackLayout
            {
                Spacing = 4,
                Padding = new Thickness(16, 0),
                Orientation = StackOrientation.Horizontal,
            };

            // A 10 by 10 frame with corner radius 5 is drawn as a circle; minimum sizes equal to
            // the requests keep the dot from shrinking.
            var unreadBadge = new Frame
            {
                AutomationId = "Read",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 10,
                HeightRequest = 10,
                MinimumWidthRequest = 10,
                MinimumHeightRequest = 10,
                CornerRadius = 5f,
                Margin = new Thickness(0, 2, 4, 0),
                Padding = new Thickness(0),
                HasShadow = false,
            };
            // Shown only while Read.Value is false, using the inverted converter.
            unreadBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("Read.Value", converter: (IValueConverter)GetStaticResource("InvertBoolConverter")));
            unreadBadge.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorBadgeNewArrivalBackground");
            statusRow.Children.Add(unreadBadge);

            var subjectLabel = new Label
            {
                Style = (Style)GetStaticResource("MailListItemLabelStyle"),
                AutomationId = "Subject",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            subjectLabel.FontSize = (double)GetStaticResource("MailListSubjectFontSize");
            subjectLabel.LineBreakMode = LineBreakMode.TailTruncation;
            subjectLabel.SetBinding(Label.TextProperty, "Subject");
            subjectLabel.SetDynamicResource(Label.TextColorProperty, "ColorTextPrimary");
            statusRow.Children.Add(subjectLabel);

            // The status and attachment icons take both visibility and image name from the item,
            // so the item decides which icon appears.
            var statusIcon = CreateStatusIcon("StatusIcon");
            statusIcon.SetBinding(VisualElement.IsVisibleProperty, "StatusIcon.IsVisible");
            statusIcon.SetBinding(Image.SourceProperty, "StatusIcon.IconName");
            statusRow.Children.Add(statusIcon);

            var attachmentIcon = CreateStatusIcon("AttachmentIcon");
            attachmentIcon.SetBinding(VisualElement.IsVisibleProperty, "AttachmentIcon.IsVisible");
            attachmentIcon.SetBinding(Image.SourceProperty, "AttachmentIcon.IconName");
            statusRow.Children.Add(attachmentIcon);

            var flagIcon = CreateStatusIcon("FlagIcon");
            flagIcon.SetBinding(VisualElement.IsVisibleProperty, "Flagged.Value");
            // The flag icon's image is fixed; only its visibility follows Flagged.Value.
            flagIcon.Source = "ic_status_flag.png";
            statusRow.Children.Add(flagIcon);

            card.Children.Add(statusRow);

            var bodyPreviewLabel = new Label
            {
                Style = (Style)GetStaticResource("MailListItemBodyPreviewLabelStyle"),
                AutomationId = "BodyPreview",
            };
            // Height is bound to the same path as the text, through
            // EmptyStringToSizeRequestZeroConverter, so height and preview text change together.
            bodyPreviewLabel.SetBinding(VisualElement.HeightRequestProperty, new Binding("BodyPreview.Value", converter: (IValueConverter)GetStaticResource("EmptyStringToSizeRequestZeroConverter")));
            bodyPreviewLabel.Padding = new Thickness(16, 0, 16, 4);
            bodyPreviewLabel.LineBreakMode = LineBreakMode.TailTruncation;
            // Up to three lines; with tail truncation, longer previews end in an ellipsis.
            bodyPreviewLabel.MaxLines = 3;
            bodyPreviewLabel.FontSize = (double)GetStaticResource("MailListBodyFontSize");
            bodyPreviewLabel.SetBinding(Label.TextProperty, "BodyPreview.Value");
            card.Children.Add(bodyPreviewLabel);

            // Action buttons
            var actionGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(36) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                },
                ColumnSpacing = 8,
                Padding = new Thickness(16, 0, 16, 12),
            };

            // One row 36 high and two star columns give the reply and flag buttons equal widths.
            var replyButton = CreateActionButton("ic_item_reply", "ActionReplyForward", "CreateReplyMailCommand");
            Grid.SetColumn(replyButton, 0);
            actionGrid.Children.Add(replyButton);

            var flagButton = CreateActionButton("ic_item_flag", "ActionFlag", "FlagCommand");
            Grid.SetColumn(flagButton, 1);
            actionGrid.Children.Add(flagButton);

            card.Children.Add(actionGrid);

            rootGrid.Children.Add(card);

            swipeView.Content = rootGrid;
            cell.View = swipeView;
            return cell;
        }

        /// <summary>
        /// Minimum sizes equal to the 20 by 20 request keep the icon from being squeezed in the
        /// horizontal row. The tint is a dynamic resource, so a change to ColorMessageStatusIcon
        /// recolors existing icons.
        /// </summary>
        private CustomImage CreateStatusIcon(string automationId)
        {
            var icon = new CustomImage
            {
                AutomationId = automationId,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                HeightRequest = 20,
                MinimumWidthRequest = 20,
                MinimumHeightRequest = 20,
            };
            icon.SetDynamicResource(CustomImage.TintColorProperty, "ColorMessageStatusIcon");
            return icon;
        }

        /// <summary>
        /// The command comes from a binding path on the item; enablement comes from the page's
        /// selection flag, inverted, so buttons are disabled in selection mode.
        /// </summary>
        private Button CreateActionButton(string imageSource, string textKey, string commandPath)
        {
            var button = new Button
            {
                Style = (Style)GetStaticResource("MailListItemActionButtonStyle"),
            };
            button.ImageSource = imageSource;
            // The label is resolved once from the translation key and stored as a plain string, so
            // it is not bound and keeps the value found at creation.
            button.Text = (string)new TranslateExtension { Text = textKey }.ProvideValue(null);
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetBinding(VisualElement.IsEnabledProperty, new Binding(SelectionModePath, converter: (IValueConverter)GetStaticResource("InvertBoolConverter"), source: this));
            return button;
        }

        /// <summary>
        /// Looks in the page's own Resources first, then in the application's, so a page entry
        /// overrides an application entry with the same key. Returns null when neither holds the
        /// key. Casts to Style or IValueConverter then yield null, while a cast to double throws.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
