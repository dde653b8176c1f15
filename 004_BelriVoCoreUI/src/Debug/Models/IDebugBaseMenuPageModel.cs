using Reactive.Bindings;
using BelriVo.Core.UI.Models.Setting;

namespace BelriVo.Core.UI.Debug.Models
{
    /// <summary>
    /// Debug Menuのページモデルインターフェースです。
    /// </summary>
    public interface IDebugBaseMenuPageModel
    {
        /// <summary>
        /// デバッグメニュー情報のコレクションを取得します。
        /// </summary>
        ReactiveCollection<SettingItemModel> Items { get; }

        /// <summary>
        /// パラメータでのモデル情報で初期化します。
        /// </summary>
        void Initialize();
    }
}
