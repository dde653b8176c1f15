/*
 * A titled, observable list of account choices; its header height is 0 when the title is null or
 * empty, otherwise the integer parsed from a shared resource string. The parameterless form gives
 * an untitled group.
 */
using Reactive.Bindings;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// アカウントグループモデル
    /// </summary>
    public class AccountGroupModel : ReactiveCollection<AccountItemModel>
    {
        /// <summary>
        /// グループタイトル
        /// </summary>
        public string GroupTitle { get; }
        public int GroupHeaderHeight { get; }

        public AccountGroupModel() : this(
            groupTitle: null)
        {
        }

        public AccountGroupModel(string groupTitle)
        {
            GroupTitle = groupTitle;
            GroupHeaderHeight = string.IsNullOrEmpty(groupTitle)
                ? 0
                : int.Parse(AppResources.FilterListPageGroupTitleHeight);
        }
    }
}
