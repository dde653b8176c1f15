/*
 * Holds the main-page items of one group together with the account and group type the group
 * belongs to. The reactive display state is passed in by the caller rather than created here. The
 * group's Identifier is built by CreateIdentifier from the account id and group type, so the same
 * group type under different accounts gets different values. A parent identifier is built the same
 * way. UpdateArchived can later change the protocol type after construction, which is why that
 * property has a private setter.
 */
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.Utility;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.Models
{
    public class MainPageGroupModel : ReactiveCollection<MainPageItemModel>
    {
        public int Identifier { get; }
        public int? ParentIdentifier { get; }
        public int? AccountId { get; }
        public ProtocolType? AccountProtocolType { get; private set; }
        public MainPageGroupType GroupType { get; }
        public ReactiveProperty<MainPageGroupLevel> GroupLevel { get; }
        public ReactiveProperty<string> Title { get; }
        public ReactiveProperty<bool> Collapsed { get; }
        public ReactiveProperty<string> SettingsButtonTitle { get; }
        /// <summary>
        /// 「あとで読む」グループの開閉ボタンの表示/非表示
        /// </summary>
        public ReactiveProperty<bool> CollapsedVisibility { get; }
        /// <summary>
        /// グループの区切りの表示/非表示
        /// </summary>
        public ReactiveProperty<bool> SeparatorVisibility { get; }

        public MainPageGroupModel(MainPageGroupType groupType, ReactiveProperty<MainPageGroupLevel> groupLevel, ReactiveProperty<string> title, ReactiveProperty<bool> collapsed, ReactiveProperty<string> settingsButtonTitle, ReactiveProperty<bool> collapsedVisibility, ReactiveProperty<bool> separatorVisibility, IAccount account = null, MainPageGroupType? parentGroupType = null)
        {
            Identifier = CreateIdentifier(account?.AccountId, groupType);
            AccountId = account?.AccountId;
            AccountProtocolType = account?.ProtocolType;
            GroupType = groupType;
            GroupLevel = groupLevel;

            // A parent group type given without an account is ignored, and ParentIdentifier then
            // stays null.
            if (account != null && parentGroupType != null)
            {
                ParentIdentifier = CreateIdentifier(account.AccountId, (MainPageGroupType)parentGroupType);
            }

            Title = title;
            Collapsed = collapsed;
            SettingsButtonTitle = settingsButtonTitle;
            CollapsedVisibility = collapsedVisibility;
            SeparatorVisibility = separatorVisibility;
        }


        #region アーカイブ

        public void UpdateArchived()
        {
            AccountProtocolType = ProtocolType.ARCHIVED;
        }

        #endregion

        /// <summary>
        /// Shifts the account id left by 8 bits and adds the group type's integer value. A null
        /// account counts as 0. For example, account 3 with a type value of 2 gives (3 &lt;&lt; 8)
        /// + 2 = 770. Values stay distinct per account only while type values fit in 0 to 255.
        /// </summary>
        internal static int CreateIdentifier(int? accountId, MainPageGroupType groupType)
        {
            return ((accountId ?? 0) << 8) + ((int)groupType);
        }
    }
}
