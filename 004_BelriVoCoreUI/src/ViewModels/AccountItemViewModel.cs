/*
 * Wraps one AccountItemModel for binding; Title is read from the model on each get and is never
 * copied.
 */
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
    public class AccountItemViewModel
    {
        public AccountItemModel Model { get; }

        public string Title => Model.Title;

        public AccountItemViewModel(AccountItemModel model)
        {
            Model = model;
        }
    }
}
