/*
 * Provides a fixed settings page model with two groups of two navigation items each and no real
 * behaviour behind them. Dispose releases the collection and each group, while the selection,
 * refresh and initialize members all throw NotSupportedException, so callers can only read
 * SettingGroups.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.UI.Models.Setting;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.Models {
    public class MockSettingPageModel : IMailSettingsPageModel, IDisposable {
        private CompositeDisposable _diposable { get; } = new CompositeDisposable ();
        public ReactiveCollection<SettingGroupModel> SettingGroups { get; } = new ReactiveCollection<SettingGroupModel>();
        public MockSettingPageModel () {
            var settings1 = new SettingGroupModel ("Group 1") {
                SettingItemModel.NavigationItem ("Item 1", ""),
                SettingItemModel.NavigationItem ("Item 2", "")
            };
        var settings2 = new SettingGroupModel("Group2") {
                SettingItemModel.NavigationItem ("Item 3", ""),
                SettingItemModel.NavigationItem ("Item 4", "")
            };
            SettingGroups.Add (settings1);
            SettingGroups.Add (settings2);
            // AddTo registers the collection with the composite, so disposing the composite also
            // disposes the collection.
            SettingGroups.AddTo (_diposable);
        }

        
        public void Dispose () {
            _diposable.Dispose ();
            // The groups are disposed one by one here, because the composite holds only the
            // collection and not its groups.
            foreach (var item in SettingGroups)
            {
                item.Dispose();
            }
        }

        public void SelectedItem (SettingItemModel settingItemModel, ChoiceItemModel item) {
            throw new NotSupportedException ();
        }

        public void RefreshSettingGroup () {
            throw new NotSupportedException();
        }

        public Task Initialize()
        {
            throw new NotSupportedException();
        }
    }
}
