using System;

using Reactive.Bindings;
using BelriVo.Core.DataStore;
using BelriVo.Core.Data;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// CategoryModel用の識別子。
    /// </summary>
    public enum CategoryType
    {
        /// <summary>
        /// すべてのメール。
        /// </summary>
        All = 0,

        /// <summary>
        /// 氏名のコンタクト情報データ。
        /// </summary>
        Contact = 1,

        /// <summary>
        /// メール件名。
        /// </summary>
        Subject = 2,

        /// <summary>
        /// メールアドレス。
        /// </summary>
        MailAddress = 3,

        /// <summary>
        /// ドメイン。
        /// </summary>
        Domain = 4
    }

    /// <summary>
    /// カテゴリページのページモデルのインターフェースです。
    /// </summary>
    public interface ICategoryModel : IDisposable
    {
        /// <summary>
        /// カテゴリ情報のコレクション。
        /// </summary>
        ReadOnlyReactiveCollection<CategoryItemModel> All { get; }

        /// <summary>
        /// デフォルトのカテゴリ情報。
        /// </summary>
        ReadOnlyReactiveProperty<CategoryItemModel> Default { get; }
    }
}
