using System;

using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// ライセンス情報ページのページモデルインターフェースです。
    /// </summary>
    public interface ILicenseItemModel : IDisposable
    {
        /// <summary>
        /// 利用ライブラリ名称。
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 利用ライブラリURL。
        /// </summary>
        string Url { get; set; }

        /// <summary>
        /// 利用ライブラリのライセンス。
        /// </summary>
        string LicenseBody { get; set; }

        /// <summary>
        /// リストアイテムの展開状態。
        /// </summary>
        ReactiveProperty<bool> IsExpanded { get; }

        /// <summary>
        /// 折りたたまれている場合は階層を展開し、
        /// 展開されている場合は階層を折りたたみます。
        /// </summary>
        void ToggleItemExpanded();
    }
}
