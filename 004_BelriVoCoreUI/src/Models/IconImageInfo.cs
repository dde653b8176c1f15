/*
 * Holds an icon name and whether that icon should be shown; visibility is worked out once from the
 * name, and equality compares only the name.
 */
using System;

namespace BelriVo.Core.UI.Models {
    /// <summary>
    /// アイコン画像のデータを格納するクラス
    /// </summary>
    public class IconImageInfo : IEquatable<IconImageInfo> {
        public string IconName { get; private set; }

        public bool IsVisible { get; private set; }

        public IconImageInfo (string iconName) {
            IconName = iconName;
            // A null or empty name hides the icon, so new IconImageInfo("") has IsVisible false.
            IsVisible = !string.IsNullOrEmpty (IconName);
        }

        public bool Equals (IconImageInfo other) {
            if (other == null) {
                return false;
            }

            if (IconName != other.IconName) {
                return false;
            }

            return true;
        }
    }
}
