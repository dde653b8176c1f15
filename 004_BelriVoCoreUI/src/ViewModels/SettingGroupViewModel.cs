/*
 * Presents one settings group as a bindable collection holding one SettingItemViewModel per item
 * of its SettingGroupModel. The items are copied once, in model order, in the constructor. The
 * collection is not kept in step with later changes to the model.
 */
using System.Reactive.Linq;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;
using BelriVo.Core.Utility;
using BelriVo.Core.Data;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI.Extensions;
using System.Linq;
using DLToolkit.Forms.Controls;

using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.UI.Behaviors;

namespace BelriVo.Core.UI.ViewModels
{
    public class SettingGroupViewModel : ReactiveCollection<SettingItemViewModel>
    {
        public SettingGroupModel Model { get; }

        /// <summary>
        /// Group のタイトル
        /// </summary>
        public string GroupTitle => Model.GroupTitle;

        public SettingGroupViewModel(SettingGroupModel model)
        {
            Model = model;
            this.AddRange(model.Select(m => new SettingItemViewModel(m)));
        }
    }
}
