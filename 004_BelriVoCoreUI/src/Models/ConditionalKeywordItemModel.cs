using BelriVo.Core.Common.AutoComplete;
using BelriVo.Core.Resources;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// 条件キーワードモデル
    /// </summary>
    public class ConditionalKeywordItemModel : KeywordItemModel
    {
        /// <summary>
        /// The account is kept for this keyword so keyword handling can be tied to a specific mail
        /// account.
        /// </summary>
        private readonly IAccount _account;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="category">カテゴリー</param>
        /// <param name="initKeyword">初期キーワード</param>
        public ConditionalKeywordItemModel(IAccount account, CategoryItemModel category, string initKeyword = "")
            :base(category, initKeyword)
        {
            this._account = account;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="category">カテゴリー</param>
        /// <param name="initKeyword">初期キーワード</param>
        /// <param name="completeModel">補完モデル</param>
        internal ConditionalKeywordItemModel(IAccount account, CategoryItemModel category, string initKeyword, IAutoCompleteModel completeModel)
            : base(category, initKeyword, completeModel)
        {
            // This overload takes the completion model directly instead of using the default one
            // from the base class.
            this._account = account;
        }
    }
}
