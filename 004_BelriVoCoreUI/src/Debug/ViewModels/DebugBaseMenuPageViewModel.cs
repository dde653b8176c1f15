/*
 * Base view model for debug menu pages. It mirrors the model's SettingItemModel list as
 * SettingItemViewModel rows and sends tapped rows through ExecuteItemCommand to ExecuteItem.
 * OnNavigatingTo fills or rebuilds the model's list, and the projected Items follows those changes
 * without further code.
 */
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;
using BelriVo.Core.Common;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public abstract class DebugBaseMenuPageViewModel : SettingsViewModelBase, INavigationAware
        {
            protected IDebugBaseMenuPageModel Model;

            public ReadOnlyReactiveCollection<SettingItemViewModel> Items { get; }

            public Command<SettingItemViewModel> ExecuteItemCommand { get; }

            /// <summary>
            /// Parameterless constructor kept for the linker; it assigns no model, item list or
            /// command.
            /// </summary>
            [Preserve(Conditional = true)]
            protected DebugBaseMenuPageViewModel()
            {
            }

            protected DebugBaseMenuPageViewModel(
                INavigationService navigationService,
                IPageDialogService pageDialogService,
                IDebugBaseMenuPageModel model)
                : base(
                    navigationService,
                    pageDialogService)
            {
                this.Model = model;

                // ToReadOnlyReactiveCollection wraps each model item as it is added, and a Clear
                // on the model empties this list as well. That is how the rebuild done by
                // Model.Initialize reaches the view.
                this.Items = model
                    .Items
                    .ToReadOnlyReactiveCollection(m => new SettingItemViewModel(m));

                this.ExecuteItemCommand = new Command<SettingItemViewModel>(
                    this.ExecuteItem);
            }

            public virtual void OnNavigatedFrom(NavigationParameters parameters)
            {
            }

            public virtual void OnNavigatedTo(NavigationParameters parameters)
            {
            }

            public virtual void OnNavigatingTo(NavigationParameters parameters)
            {
                // Items are filled on the first visit and rebuilt when coming back to this page, so
                // changes made on a child page show up. A forward visit keeps the current list.
                if (parameters.GetNavigationMode() == NavigationMode.Back || Model.Items.Count == 0)
                {
                    Model.Initialize();
                }
            }
        }
}
