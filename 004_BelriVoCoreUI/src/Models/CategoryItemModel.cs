/*
 * Range-checked conversions between int and CategoryType, plus a plain item pairing a category
 * type with its display name for the keyword settings screen.
 */
using BelriVo.Core.Resources;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Utility;
using Prism.Navigation;
using System;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// CategoryTypeの変換ユーティリティ
    /// </summary>
    public static class CategoryTypeUtil
    {
        /// <summary>
        /// int型をCategoryTypeに変換する
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static CategoryType ToCategoryType(this int value)
        {
            // Only 0 through 4 inclusive are accepted: 3 casts to its CategoryType, while -1 or 5
            // throws ArgumentException.
            if ((value < 0)
                || (4 < value))
            {
                throw new ArgumentException();
            }

            return (CategoryType)value;
        }

        /// <summary>
        /// CategoryTypeをint型に変換する
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int FromCategoryType(this CategoryType value)
        {
            int intValue = (int)value;

            // C# lets any int be cast into an enum, so an out-of-range CategoryType is rejected
            // here as well, with the same 0 to 4 bound.
            if ((intValue < 0)
                || (4 < intValue))
            {
                throw new ArgumentException();
            }

            return intValue;
        }
    }

    /// <summary>
    /// (キーワード設定画面モデル)カテゴリー選択の項目モデル
    /// </summary>
    /// <remarks>フォルダー・フィルター共用</remarks>
    public class CategoryItemModel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CategoryItemModel()
        {
        }

        /// <summary>
        /// カテゴリーのタイプ
        /// </summary>
        public CategoryType Type { get; set; }

        /// <summary>
        /// カテゴリーの名前
        /// </summary>
        public string CategoryName { get; set; }
    }
}
