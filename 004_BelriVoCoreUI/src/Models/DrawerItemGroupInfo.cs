/*
 * Describes a titled group of drawer items as plain data; the three-argument constructor stamps
 * the group's id onto every item it is given, so each item records which group owns it.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelriVo.Core.UI.Models
{
    public class DrawerItemGroupInfo
    {
        public string GroupId { get; set; }

        public string Title { get; set; }

        public IList<DrawerItemInfo> Items { get; set; } = new List<DrawerItemInfo>();

        public DrawerItemGroupInfo(string groupId, string title)
        {
            GroupId = groupId;
            Title = title;
        }

        public DrawerItemGroupInfo(string groupId, string title, IList<DrawerItemInfo> items) : this(groupId, title)
        {
            // Select is lazy, so the GroupId assignment only happens when ToList runs; the
            // caller's item objects themselves are changed, not copies.
            var newItems = items.Select(arg =>
            {
                arg.GroupId = groupId;
                return arg;
            });

            Items = newItems.ToList();
        }
    }
}
