/*
 * Builds the mail group page's visual tree in code. It sets up converters and label styles that
 * turn bold and primary-colored for unread threads, and toolbar items whose commands and
 * visibility bind to view-model properties. A thread list with selection and infinite-scroll
 * behaviors sits under a centered empty-state panel in one absolute layout. Autowiring is
 * requested before the tree is built.
 */
using System;
using BelriVo.Core.UI.Behaviors;
using BelriVo.Core.UI.Converters;
using BelriVo.Core.UI.CustomViews;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BelriVo.Core.UI.Views
{
    public partial class MailGroupPage : ContentPage, IDestructible,INavigateUpHandler, IPageChangedHandler, IDisposable, ITabbedPageChild, INavigationAware, INavigatedAware, INavigatingAware
    {
        private MailGroupPage mailGroupPage;
        private CustomListView ThreadListView;
        private StackLayout NoMessagesText;

        public MailGroupPage()
        {
            ViewModelLocator.SetAutowireViewModel(this, true);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var layout = new AbsoluteLayout();
            ThreadListView = new CustomListView(ListViewCachingStrategy.RecycleElement);
            NoMessagesText = new StackLayout();
            mailGroupPage = this;

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("mailGroupPage", this);
            if (StyleId == null)
            {
                StyleId = "mailGroupPage";
            }
            nameScope.RegisterName("ThreadListView", ThreadListView);
            if (ThreadListView.StyleId == null)
            {
                ThreadListView.StyleId = "ThreadListView";
            }
            nameScope.RegisterName("NoMessagesText", NoMessagesText);
            if (NoMessagesText.StyleId == null)
            {
                NoMessagesText.StyleId = "NoMessagesText";
            }

            // Resources
            var selectedItemConverter = new SelectedItemEventArgsToSelectedItemConverter();
            var invertBoolConverter = new InvertBoolConverter();
            var messageKindToTextColorConverter = new MessageKindToTextColorConverter();

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("SelectedItemConverter", selectedItemConverter);
            resources.Add("InvertBoolConverter", invertBoolConverter);
            resources.Add("MessageKindToTextColorConverter", messageKindToTextColorConverter);

            var itemLabelStyle = new Style(typeof(Label));
            var boldTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("HasUnreadMessage.Value"),
                Value = "True"
            };
            boldTrigger.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            itemLabelStyle.Triggers.Add(boldTrigger);
            itemLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.None });
            resources.Add("MailGroupItemLabelStyle", itemLabelStyle);

            var bodyPreviewLabelStyle = new Style(typeof(Label)) { BasedOn = itemLabelStyle };
            var primaryColorTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("HasUnreadMessage.Value"),
                Value = "True"
            };
            primaryColorTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ColorTextPrimary") });
            bodyPreviewLabelStyle.Triggers.Add(primaryColorTrigger);
            bodyPreviewLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ColorTextSecondary") });
            resources.Add("MailGroupItemBodyPreviewLabelStyle", bodyPreviewLabelStyle);

            // Page
            SetBinding(TitleProperty, new Binding("Title.Value"));
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 20, 0, 0) : new Thickness();

            // Toolbar
            ToolbarItems.Add(CreateToolbarItem("ic_action_create", "Create", "CreateMailCommand", ToolbarItemOrder.Default, 1,
                new Binding("IsSelectionMode.Value", converter: invertBoolConverter)));
            ToolbarItems.Add(CreateToolbarItem("ic_action_selection", "MultipleSelection", "StartMultipleSelectionCommand", ToolbarItemOrder.Default, 2,
                new Binding("IsSelectionMode.Value", converter: invertBoolConverter)));
            ToolbarItems.Add(CreateToolbarItem("ic_action_delete", "Delete", "DeleteSelectedItemCommand", ToolbarItemOrder.Default, 3,
                new Binding("IsSelectionMode.Value")));
            ToolbarItems.Add(CreateToolbarItem("ic_action_restore_from_trash", "Restore", "RestoreSelectedItemCommand", ToolbarItemOrder.Default, 4,
                new Binding("IsRestoreFromTrashIconVisible.Value")));
            ToolbarItems.Add(CreateToolbarItem("ic_action_select_all", "SelectAll", "SelectAllItemsCommand", ToolbarItemOrder.Default, 5,
                new Binding("IsSelectAllIconVisible.Value")));
            ToolbarItems.Add(CreateToolbarItem(null, "MoveToFolder", "MoveToFolderCommand", ToolbarItemOrder.Secondary, 1,
                new Binding("IsMoveToFolderMenuVisible.Value")));
            ToolbarItems.Add(CreateToolbarItem(null, "MarkAsRead", "MarkAsReadCommand", ToolbarItemOrder.Secondary, 2,
                new Binding("IsMarkAsReadMenuVisible.Value")));
            ToolbarItems.Add(CreateToolbarItem(null, "MarkAsUnread", "MarkAsUnreadCommand", ToolbarItemOrder.Secondary, 3,
                new Binding("IsMarkAsUnreadMenuVisible.Value")));
            ToolbarItems.Add(CreateToolbarItem(null, "ReportSpamMail", "SpamReportCommand", ToolbarItemOrder.Secondary, 4,
                new Binding("IsSpamReportMenuVisible.Value")));

            // Thread list
            AbsoluteLayout.SetLayoutFlags(ThreadListView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(ThreadListView, new Rectangle(0, 0, 1, 1));
            ThreadListView.SetBinding(ListView.IsPullToRefreshEnabledProperty, new Binding("IsPullToRefreshEnabled.Value"));
            ThreadListView.SetBinding(ListView.IsRefreshingProperty, new Binding("IsRefreshing.Value"));
            ThreadListView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand"));
            ThreadListView.SetBinding(ListView.ItemsSourceProperty, new Binding("MailGroupItems"));
            ThreadListView.SetBinding(CustomListView.IsLastItemVisibleProperty, new Binding("IsLastItemVisible.Value"));
            ThreadListView.SetBinding(ListView.FooterProperty, new Binding("."));
            ThreadListView.HasUnevenRows = true;
            ThreadListView.SeparatorColor = Color.Transparent;
            ThreadListView.SeparatorVisibility = SeparatorVisibility.None;
            ThreadListView.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorBackground");

            var itemSelectedBehavior = new ItemSelectedToCommandBehavior();
            itemSelectedBehavior.SetBinding(ItemSelectedToCommandBehavior.TapCommandProperty, new Binding("ItemTapedCommand"));
            itemSelectedBehavior.SetBinding(ItemSelectedToCommandBehavior.CommandProperty, new Binding("ItemSelectedCommand"));
            itemSelectedBehavior.Converter = selectedItemConverter;
            ThreadListView.Behaviors.Add(itemSelectedBehavior);

            var infiniteScrollBehavior = new InfiniteScrollBehavior();
            infiniteScrollBehavior.SetBinding(InfiniteScrollBehavior.LoadMoreCommandProperty, new Binding("LoadMoreCommand"));
            ThreadListView.Behaviors.Add(infiniteScrollBehavior);

            var footerTemplate = new DataTemplate();
            var footerTemplateLoader = new FooterTemplateLoader
            {
                parentValues = new object[] { footerTemplate, ThreadListView, layout, this },
                root = this
            };
            ((IDataTemplate)footerTemplate).LoadTemplate = footerTemplateLoader.LoadDataTemplate;
            ThreadListView.FooterTemplate = footerTemplate;

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new ItemTemplateLoader
            {
                parentValues = new object[] { itemTemplate, ThreadListView, layout, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            ThreadListView.ItemTemplate = itemTemplate;

            layout.Children.Add(ThreadListView);

            // Empty state
            AbsoluteLayout.SetLayoutFlags(NoMessagesText, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(NoMessagesText, new Rectangle(0.5, 0.5, -1, -1));
            NoMessagesText.Spacing = 0;
            NoMessagesText.Padding = new Thickness(16, 0);
            NoMessagesText.AutomationId = "NoMessagesText";

            var emptyLabel = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand };
            emptyLabel.SetBinding(Label.TextProperty, new Binding("MessagesEmptyText.Value"));
            emptyLabel.FontSize = 18;
            emptyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMessageEmptyTextVisible.Value"));
            NoMessagesText.Children.Add(emptyLabel);

            var loadMoreButton = new CustomBackgroundButton
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(12, 0)
            };
            loadMoreButton.SetDynamicResource(Button.TextColorProperty, "ColorTextAction");
            loadMoreButton.SetBinding(Button.TextProperty, new Binding("LoadMoreOldMessagesText.Value"));
            loadMoreButton.FontSize = 16;
            loadMoreButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadMoreEmptyButtonVisible.Value"));
            loadMoreButton.SetBinding(Button.CommandProperty, new Binding("LoadMoreCommand"));
            NoMessagesText.Children.Add(loadMoreButton);

            var loadingIndicator = new ActivityIndicator { HorizontalOptions = LayoutOptions.CenterAndExpand };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingEmpty.Value"));
            loadingIndicator.IsRunning = true;
            NoMessagesText.Children.Add(loadingIndicator);

            layout.Children.Add(NoMessagesText);

            Content = layout;
        }

        /// <summary>
        /// Builds a translated, command-bound toolbar item. A null icon leaves it without an icon.
        /// The caller's visibility binding lets it hide; for example, Delete shows only while
        /// IsSelectionMode.Value is true.
        /// </summary>
        private HideableToolbarItem CreateToolbarItem(string icon, string textKey, string commandPath, ToolbarItemOrder order, int priority, BindingBase isVisibleBinding)
        {
            var item = new HideableToolbarItem();
            if (icon != null)
            {
                item.Icon = icon;
            }
            item.Text = Translate(textKey);
            item.SetBinding(MenuItem.CommandProperty, new Binding(commandPath));
            item.Order = order;
            item.Priority = priority;
            item.SetBinding(HideableToolbarItem.IsVisibleProperty, isVisibleBinding);
            return item;
        }

        private static string Translate(string key)
        {
            // Passes a null service provider, so the key becomes display text without any XAML
            // context.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
