/*
 * A base view model for settings pages that dispatches a touched item by its type. The item may
 * lead to navigation, a nested action sheet, a switch toggle, a choice handler, an editor dialog
 * or the item's own dialog. View-model items and model items both go through ExecuteItem, and
 * nested action-sheet buttons call it again for their child items. Page dialogs use the service
 * passed to the protected constructor, while the editor dialog uses a service that the Unity
 * container injects into a property.
 */
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Services;

namespace BelriVo.Core.UI.ViewModels
{
    public class SettingsViewModelBase : CustomNavigationViewModelBase
    {
        /// <summary>
        /// Filled by Unity property injection after construction, so it is null until the container
        /// has built the instance.
        /// </summary>
        [Unity.Dependency]
        public IEditorAlertService EditorAlertService { get; set; }

        /// <summary>
        /// Leaves PageDialogService unset, so the nested-item and dialog actions need the other
        /// constructor.
        /// </summary>
        internal SettingsViewModelBase()
        {
        }

        protected SettingsViewModelBase(INavigationService navigationService, IPageDialogService pageDialogService)
            : base(navigationService)
        {
            this.PageDialogService = pageDialogService;
        }

        protected internal IPageDialogService PageDialogService { get; }

        protected void ExecuteItem(SettingItemViewModel item)
        {
            this.ExecuteItem(item.Model);
        }

        internal void ExecuteItem(SettingItemModel item)
        {
            // The async handlers are started without awaiting, so ExecuteItem returns before their
            // dialogs close. Unknown types do nothing.
            switch (item.Type)
            {
                case SettingItemType.Navigation:
                    this.NavigateToNextPage(item);
                    return;
                case SettingItemType.NestedItems:
                    _ = this.ShowNestedItemsOnDialog(item);
                    return;
                case SettingItemType.Switch:
                    this.TouchedSwitchItemAction(item);
                    return;
                case SettingItemType.ChoiceItems:
                    _ = this.TouchedChoiceItemAction(item);
                    return;
                case SettingItemType.EditorDialogItems:
                    this.ShowEditorDialog(item);
                    return;
                case SettingItemType.Dialog:
                    _ = this.TouchedDialogItemAction(item);
                    return;
                default:
                    return;
            }
        }

        protected void NavigateToNextPage(SettingItemModel item)
        {
            var nextPage = item.NextPage;
            // Parameters are built even when NextPage is empty, and navigation only happens when a
            // page name is present.
            var navigationParameter = item.MakeNavigationParameters();

            if (!string.IsNullOrEmpty(nextPage))
            {
                _ = this.NavigationService.NavigateAsync(nextPage, navigationParameter);
            }
        }

        public virtual void Close()
        {
            _ = this.NavigationService.GoBackAsync();
        }

        protected async Task ShowNestedItemsOnDialog(SettingItemModel item)
        {
            // Each child becomes a button that runs ExecuteItem on that child, so a child may
            // itself be nested, a switch or any other type.
            var nestedItems = await item.MakeChildItems();
            var actions = nestedItems.Select(nestedItem =>
            {
                return ActionSheetButton.CreateButton(nestedItem.Title, () =>
                {
                    this.ExecuteItem(nestedItem);
                });
            }).ToList();
            // The cancel button does nothing. It only closes the sheet.
            actions.Add(ActionSheetButton.CreateCancelButton(AppResources.Cancel, () => { }));

            await this.PageDialogService.DisplayActionSheetAsync(item.Title, actions.ToArray());
        }

        /// <summary>
        /// Flips the bound switch value. Anything subscribed to SwitchStatus reacts to the new
        /// value.
        /// </summary>
        internal void TouchedSwitchItemAction(SettingItemModel item)
        {
            if (item.SwitchStatus.Value)
            {
                item.SwitchStatus.Value = false;
                return;
            }

            item.SwitchStatus.Value = true;
        }

        /// <summary>
        /// Empty by default. Pages with choice items override it.
        /// </summary>
        protected virtual Task TouchedChoiceItemAction(SettingItemModel item)
        {
            // NOP
            return Task.CompletedTask;
        }

        protected virtual void ShowEditorDialog(SettingItemModel item)
        {
            var text = item.DetailText.Value;

            // NOTE:署名未設定時は明示的に空文字に置き換え
            if (item.Title == AppResources.SetSignature && item.DetailText.Value == AppResources.SignatureNotSetText)
            {
                text = "";
            }

            // Accept and cancel run the item's own commands, and the item's maximum length and
            // hint text are applied to the editor.
            this.EditorAlertService.Show(item.DialogTitle, text,
                new EditorAlertAction() { Title = item.Accept, Command = item.AcceptCommand },
                new EditorAlertAction() { Title = item.Cancel, Command = item.CancelCommand },
                item.EditorDialogMaxLength, item.HintText);
        }

        internal async Task TouchedDialogItemAction(SettingItemModel item)
        {
            await item.ShowDialog(this.PageDialogService);
        }
    }
}
