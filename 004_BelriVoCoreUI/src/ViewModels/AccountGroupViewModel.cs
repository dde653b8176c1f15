/*
 * Wraps an AccountGroupModel as an observable collection holding one AccountItemViewModel per item
 * the model enumerates, so a grouped list can bind to the group's title and header height next to
 * its items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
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
    public class AccountGroupViewModel : ReactiveCollection<AccountItemViewModel>
    {
        public AccountGroupModel Model { get; }

        public string GroupTitle => Model.GroupTitle;
        public int GroupHeaderHeight => Model.GroupHeaderHeight;

        public AccountGroupViewModel(AccountGroupModel model)
        {
            Model = model;
            // Items are created once, in the model's enumeration order; nothing here reads the
            // model again afterwards.
            this.AddRange(model.Select(m => new AccountItemViewModel(m)));
        }
    }
}
