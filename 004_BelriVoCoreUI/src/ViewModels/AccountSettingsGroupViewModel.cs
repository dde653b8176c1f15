/*
 * Wraps a SettingGroupModel as an observable collection holding one SettingItemViewModel per
 * setting the model enumerates, and passes the group title through for the header.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Utility;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Unity;
using Prism.Events;
using Unity.Lifetime;
using Unity.Resolution;
using BelriVo.Core.Dependency;
using Unity;
using Reactive.Bindings;
using System.Diagnostics.CodeAnalysis;

namespace BelriVo.Core.UI.ViewModels
{
    public class AccountSettingsGroupViewModel : ReactiveCollection<SettingItemViewModel>
    {
        public SettingGroupModel Model { get; }

        public string GroupTitle => Model.GroupTitle;

        public AccountSettingsGroupViewModel(SettingGroupModel model)
        {
            Model = model;
            // The items are built once, in the model's enumeration order; nothing in this class
            // rebuilds the collection later.
            this.AddRange(model.Select(m => new SettingItemViewModel(m)));
        }
    }
}
