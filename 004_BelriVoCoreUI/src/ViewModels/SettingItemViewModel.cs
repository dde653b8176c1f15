/*
 * Wraps a SettingItemModel for binding and forwards every member to it. The reactive properties
 * and the command are the model's own instances, so a change made through either one is seen by
 * both.
 */
using BelriVo.Core.UI.Models.Setting;
using Prism.Commands;
using Reactive.Bindings;

namespace BelriVo.Core.UI.ViewModels
{
    public class SettingItemViewModel
    {
        public SettingItemModel Model { get; }

        public string Title => this.Model.Title;
        public bool SwitchVisibility => this.Model.SwitchVisibility;
        public bool DetailVisibility => this.Model.DetailVisibility;
        public ReactiveProperty<string> DetailText => this.Model.DetailText;
        public ReactiveProperty<bool> SwitchStatus => this.Model.SwitchStatus;
        public DelegateCommand ToggledCommand => this.Model.ToggledCommand;

        public SettingItemViewModel(SettingItemModel model)
        {
            this.Model = model;
        }
    }
}
