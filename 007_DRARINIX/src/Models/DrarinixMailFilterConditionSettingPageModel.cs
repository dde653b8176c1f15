/*
 * Gives the filter-condition page this app's category model, created on first access and reused
 * afterwards.
 */
using BelriVo.Core.UI.Models;

namespace DRARINIX.Models
{
    /// <summary>
    /// フィルタ条件設定画面のData Bindingモデル
    /// </summary>
    public class DrarinixMailFilterConditionSettingPageModel : MailFilterConditionSettingPageModel
    {
        /// <summary>
        /// Stays null until CategoryModel is first read, then keeps that instance.
        /// </summary>
        private ICategoryModel _categoryModel;

        /// <summary>
        /// 種別モデル
        /// </summary>
        public override ICategoryModel CategoryModel => _categoryModel ?? (_categoryModel = new DrarinixFilterCategoryModel());
    }
}
