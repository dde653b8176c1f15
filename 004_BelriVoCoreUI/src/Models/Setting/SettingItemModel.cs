/*
 * Models the rows of a settings screen, where a static factory builds each kind of row
 * (navigation, nested list, on/off switch, choice list, text-editor dialog or confirm dialog) and
 * stores the callbacks the screen later invokes for it. Switch rows read their starting state from
 * the common settings store and write each toggle back through a settings builder. Rows are
 * grouped under a title in a reactive collection, and each choice option pairs a display title
 * with a numeric value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models.Setting
{
    public class SettingItemModel
    {
        public SettingItemType Type { get;}
        public string Title { get;}
        public bool SwitchVisibility { get; set; }
        public bool DetailVisibility { get; set; }
        /// <summary>
        /// Created up front so UpdateDetail can set Value on any row kind, whereas SwitchStatus
        /// stays null unless SwitchingItem created the row, so UpdateSwitchStatus needs a switch
        /// row.
        /// </summary>
        public ReactiveProperty<string> DetailText { get; protected set; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> SwitchStatus { get; set; }
        public DelegateCommand ToggledCommand { get; set; }
        public SettingsSwitchType SwitchType { get; set; }

        public SettingItemModel(SettingItemType type, string title)
        {
            Type = type;
            Title = title;
            // Every row gets this command, but Toggled returns at once when SwitchStatus is null,
            // so only switch rows persist anything.
            ToggledCommand = new DelegateCommand(async () => await Toggled());
        }

        public string NextPage { get; set; }
        Func<NavigationParameters> MakeNavigationParams { get; set; }

        public NavigationParameters MakeNavigationParameters()
        {
            // Returns null when the row was built without a parameter factory, which
            // NavigationItem allows by default.
            return MakeNavigationParams?.Invoke();
        }

        public static SettingItemModel NavigationItem(string title, string page, Func<NavigationParameters> navigationParams = null)
        {
            return new SettingItemModel(SettingItemType.Navigation, title)
            {
                NextPage = page,
                MakeNavigationParams = navigationParams
            };
        }

        Func<Task<IList<SettingItemModel>>> MakeChildItemsFunc { get; set; }

        public Task<IList<SettingItemModel>> MakeChildItems()
        {
            // Yields a null Task when no child factory was set, and awaiting null throws, so
            // callers must check the result before awaiting it.
            return MakeChildItemsFunc?.Invoke();
        }

        public static SettingItemModel NestedItems(string title, Func<Task<IList<SettingItemModel>>> childItems)
        {
            return new SettingItemModel(SettingItemType.NestedItems, title)
            {
                MakeChildItemsFunc = childItems,
            };
        }

        public static async Task<SettingItemModel> SwitchingItem(string title, SettingsSwitchType type,
            CommonDataStore datastore)
        {
            // The store is read only once here, so the switch shows the value at build time until
            // UpdateSwitchStatus changes it.
            var data = await datastore.GetSettingsDataAsync();
            bool status;
            switch (type)
            {
                case SettingsSwitchType.IsLoadExternalImage:
                    status = data.IsLoadExternalImage;
                    break;
                case SettingsSwitchType.IsUseSignature:
                    status = data.IsUseSignature;
                    break;
                case SettingsSwitchType.IsReceiveOnlyHeader:
                    status = data.IsReceiveOnlyHeader;
                    break;
                // A switch type not listed above starts in the off position.
                default:
                    status = false;
                    break;
            }

            return new SettingItemModel(SettingItemType.Switch, title)
            {
                SwitchVisibility = true,
                SwitchStatus = new ReactiveProperty<bool>(status),
                SwitchType = type
            };
        }

        public async Task Toggled()
        {
            if (SwitchStatus == null)
                return;

            // A fresh store instance is created for each toggle rather than reusing the one given
            // to SwitchingItem.
            var ds = new CommonDataStore();
            var b = ds.GetSettingContainerBuilder();

            // Only the setting matching SwitchType is set on the builder. An unlisted type sets
            // nothing but still builds and saves a container.
            switch (SwitchType)
            {
                case SettingsSwitchType.IsLoadExternalImage:
                    b.IsLoadExternalImage(SwitchStatus.Value);
                    break;
                case SettingsSwitchType.IsUseSignature:
                    b.IsUseSignature(SwitchStatus.Value);
                    break;
                case SettingsSwitchType.IsReceiveOnlyHeader:
                    b.IsReceiveOnlyHeader(SwitchStatus.Value);
                    break;
            }

            var settingsContainer = b.Build();

            // Saves whatever SwitchStatus.Value holds when the command runs, so the bound switch
            // must already have pushed its new value.
            await ds.UpdateSettingsDataAsync(settingsContainer);
        }

        Func<Task<IList<ChoiceItemModel>>> MakeChildChoiceItemsFunc { get; set; }
        Func<SettingItemModel, ChoiceItemModel, Task> SelectedChoiceItemFunc { get; set; }

        public Task<IList<ChoiceItemModel>> MakeChildChoiceItems()
        {
            // Like MakeChildItems, this returns null instead of a Task when no option factory was
            // supplied.
            return MakeChildChoiceItemsFunc?.Invoke();
        }

        public static SettingItemModel ChoiceItems(string title,
            Func<Task<IList<ChoiceItemModel>>> item,
            Func<SettingItemModel, ChoiceItemModel, Task> selectedChoiceItemFunc)
        {
            return new SettingItemModel(SettingItemType.ChoiceItems, title)
            {
                MakeChildChoiceItemsFunc = item,
                SelectedChoiceItemFunc = selectedChoiceItemFunc
            };
        }

        /// <summary>
        /// The row is passed to the callback along with the chosen option, so the callback can
        /// update that row, for example through UpdateDetail.
        /// </summary>
        public Task ExecuteSelectedChoiceItem(SettingItemModel settingItem, ChoiceItemModel choiceItem)
        {
            return SelectedChoiceItemFunc?.Invoke(settingItem, choiceItem);
        }

        public ICommand AcceptCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public string DialogTitle { get; set; }
        public string Accept { get; set; }
        public string Cancel { get; set; }
        /// <summary>
        /// Defaults to null when EditorDialogItem is called without a maximum length.
        /// </summary>
        public int? EditorDialogMaxLength { get; set; }
        public string HintText { get; set; }

        public static SettingItemModel EditorDialogItem(string title,
                                                   string dialogTitle,
                                                   string accept,
                                                   string cancel,
                                                   ICommand acceptCommand,
                                                   ICommand cancelCommand,
                                                   int? maxLength = default,
                                                   string hintText = null)
        {
            return new SettingItemModel(SettingItemType.EditorDialogItems, title)
            {
                DialogTitle = dialogTitle,
                Accept = accept,
                Cancel = cancel,
                AcceptCommand = acceptCommand,
                CancelCommand = cancelCommand,
                EditorDialogMaxLength = maxLength,
                HintText = hintText
            };
        }

        internal string DialogMessage { get; set; }
        internal Action OkAction { get; set; }

        public static SettingItemModel DialogItem(string title, string dialogMessage, Action okAction)
        {
            return new SettingItemModel(SettingItemType.Dialog, title)
            {
                DialogMessage = dialogMessage,
                OkAction = okAction
            };
        }

        public async Task ShowDialog(IPageDialogService pageDialogService)
        {
            // Shows an alert with an empty title and localized OK/Cancel buttons. OkAction runs
            // only when the user accepts, and cancelling does nothing.
            if (await pageDialogService.DisplayAlertAsync("", DialogMessage, AppResources.OK, AppResources.Cancel))
            {
                OkAction?.Invoke();
            }
        }

        public void UpdateDetail(string detail)
        {
            // Only this method makes the detail visible, so rows never given a detail keep it
            // hidden.
            DetailVisibility = true;
            DetailText.Value = detail;
        }

        public void UpdateSwitchStatus(bool status)
        {
            SwitchStatus.Value = status;
        }
    }

    /// <summary>
    /// Holds the rows under one heading. Because it is a ReactiveCollection, adding or removing
    /// rows raises collection-change notifications.
    /// </summary>
    public class SettingGroupModel : ReactiveCollection<SettingItemModel>
    {
        public string GroupTitle { get; }

        public SettingGroupModel(string title)
        {
            GroupTitle = title;
        }
    }

    public class ChoiceItemModel
    {
        public string ItemTitle { get; }
        /// <summary>
        /// The number that identifies the chosen option to the selection callback, while ItemTitle
        /// is what the user sees.
        /// </summary>
        public long ItemValue { get; }

        public ChoiceItemModel(string title, long value)
        {
            ItemTitle = title;
            ItemValue = value;
        }
    }
}
