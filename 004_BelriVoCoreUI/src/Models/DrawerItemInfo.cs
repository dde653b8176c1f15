/*
 * Plain data for one drawer entry: owning group id, own id, icon resource name, title,
 * description, an optional value to display and a notification count. It has no behavior;
 * DrawerItemGroupInfo's three-argument constructor overwrites GroupId with the owning group's id.
 */
namespace BelriVo.Core.UI.Models
{
    public class DrawerItemInfo
    {
        /**
         * このDrawerItemが属するグループのId
         */
        public string GroupId { get; set; }

        /**
         * このDrawerItemのId
         */
        public string Id { get; set; }

        /**
         * このDrawerItemのアイコン用Drawable Resource
         */
        public string Icon { get; set; }

        /**
         * このDrawerItemのメインタイトル
         */
        public string Title { get; set; }

        /**
         * このDrawerItemの説明テキスト
         */
        public string Description { get; set; }

        /**
         * このDrawerItemの値を表示させたい時に設定する
         */
        public string Value { get; set; }

        /**
         * 通知件数を表示させたい場合に設定する
         * デフォルトは0で、0の場合は通知を表示しない
         */
        public int NotificationCount { get; set; }
    }
}
