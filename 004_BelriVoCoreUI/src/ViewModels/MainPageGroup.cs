/*
 * Represents one section of the main page as an observable list of page items built from a
 * MainPageGroupDisplayModel. Header state such as title, level, collapsed flag and visibility
 * flags is read straight from the model's reactive properties. Toggling the collapsed flag flips
 * the section icon and asks the owning MainPageViewModel to update that section's items. SetItems
 * fills the list from the model, and Dispose releases the subscriptions and empties it.
 */
using System;
using System.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading;
using System.Reactive.Disposables;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using BelriVo.Core;
using BelriVo.Core.Data;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Models;
using xamModels = Xamarin.Forms;
using xamImages = Xamarin.Forms.Internals;
using BelriVo.Core.UI.Extensions;
using Unity;

namespace BelriVo.Core.UI.ViewModels
{
    public class MainPageGroup : ReactiveCollection<IMainPageItem>, IDisposable
    {
        public MainPageGroupDisplayModel Model;

        public int Identifier => Model.Identifier;
        public int? ParentIdentifier => Model.ParentIdentifier;
        /// <summary>
        /// Each read registers the model's property with _disposable, so disposing the group also
        /// disposes these model properties.
        /// </summary>
        public ReactiveProperty<MainPageGroupLevel> GroupLevel => Model.GroupLevel.AddTo(_disposable);
        public ReactiveProperty<string> HeaderTitle => Model.Title.AddTo(_disposable);
        public ReactiveProperty<bool> Collapsed => Model.Collapsed.AddTo(_disposable);
        public ReactiveProperty<string> SettingsButtonTitle => Model.SettingsButtonTitle.AddTo(_disposable);
        /// <summary>
        /// A new command is built on every read, each one calling ToggleCollapsed.
        /// </summary>
        public DelegateCommand ToggleCommand { get => new DelegateCommand(ToggleCollapsed); }
        public ReactiveProperty<string> Icon { get; private set; }
        public DelegateCommand EditCommand { get; }
        public ReactiveProperty<bool> CollapsedVisibility => Model.CollapsedVisibility.AddTo(_disposable);
        public ReactiveProperty<bool> SeparatorVisibility => Model.SeparatorVisibility.AddTo(_disposable);

        private CompositeDisposable _disposable = new CompositeDisposable();
        private MainPageViewModel _parent;

        public MainPageGroup(MainPageViewModel parent, MainPageGroupDisplayModel model, Action action)
        {
            Model = model;
            _parent = parent;

            EditCommand = new DelegateCommand(action);

            // Icon follows Collapsed: true gives "ic_section_expand" and false gives
            // "ic_section_collapse".
            Icon = Collapsed.Select(x => x ? "ic_section_expand" : "ic_section_collapse").
                ToReactiveProperty().
                AddTo(_disposable);

            // Any property change on Collapsed, such as a toggle, makes the parent refresh the
            // items of the section whose identifier matches this group.
            Collapsed.PropertyChangedAsObservable().
                Subscribe(arg =>
                {
                    _parent.UpdateTargetSectionItems(Model.Identifier);
                }).AddTo(_disposable);
        }

        public void Dispose()
        {
            base.Dispose();
            _disposable.Dispose();
            Clear();
        }

        /// <summary>
        /// Setting the value here also triggers the Icon change and the parent update subscribed in
        /// the constructor.
        /// </summary>
        private void ToggleCollapsed()
        {
            Collapsed.Value = !Collapsed.Value;
        }

        internal void SetItems()
        {
            // Clearing first means repeated calls rebuild the list from the model instead of
            // appending duplicates.
            Clear();

            foreach (var item in Model)
            {
                // Create-folder entries get their own item type; continue keeps them from also
                // being wrapped as a MainPageItem.
                if (item is CreateFolderItemModel data)
                {
                    Add(new CreateFolderItem(data));
                    continue;
                }

                Add(new MainPageItem(item));
            }
        }
    }
}
