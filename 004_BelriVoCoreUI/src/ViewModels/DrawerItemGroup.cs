/*
 * Builds a bindable collection of drawer items from a group model: Create copies the group id,
 * title and title visibility, then converts each item of the model with DrawerItem.Create, keeping
 * the model's order.
 */
using BelriVo.Core.UI.Models;
using Reactive.Bindings;

namespace BelriVo.Core.UI.ViewModels
{
    public class DrawerItemGroup : ReactiveCollection<DrawerItem>
    {
        public string GroupId { get; set; }
        public string Title { get; set; }
        public bool IsTitleVisible { get; set; }

        public static DrawerItemGroup Create(DrawerItemGroupModel model)
        {
            var group = new DrawerItemGroup { GroupId = model.GroupId, Title = model.Title, IsTitleVisible = model.IsTitleVisible };
            foreach (var item in model)
            {
                group.Add(DrawerItem.Create(item));
            }
            return group;
        }
    }
}
