/*
 * Base for debug menu page models. Subclasses fill the shared Items collection in InitializeItems,
 * and Initialize clears it first, so repeated calls rebuild the list instead of appending to it.
 */
using Prism.Navigation;
using Reactive.Bindings;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.Dependency;

namespace BelriVo.Core.UI.Debug.Models
{
    public abstract class DebugBaseMenuPageModel : IDebugBaseMenuPageModel
    {
        protected abstract void InitializeItems();

        public void Initialize()
        {
            Items.Clear();

            InitializeItems();
        }

        public ReactiveCollection<SettingItemModel> Items { get; } = new ReactiveCollection<SettingItemModel>();
    }
}
