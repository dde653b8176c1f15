/*
 * Turns a group description into an observable collection of drawer item models, copying only id
 * and title; Create adds no items to the collection.
 */
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    public class DrawerItemGroupModel : ReactiveCollection<DrawerItemModel>
    {
        public string GroupId { get; set; }

        public string Title { get; set; }

        public bool IsTitleVisible { get; set; }

        public static DrawerItemGroupModel Create(DrawerItemGroupInfo info)
        {
            var model = new DrawerItemGroupModel
            {
                GroupId = info.GroupId,
                Title = info.Title,
                IsTitleVisible = !string.IsNullOrEmpty(info.Title),
            };
            return model;
        }
    }
}
