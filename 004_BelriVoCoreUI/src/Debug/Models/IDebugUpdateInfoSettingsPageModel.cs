using System;
using Prism.Navigation;
using Reactive.Bindings;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Debug.Models
{
    /// <summary>
    /// アップデート情報確認設定画面のModelインターフェースです。
    /// </summary>
    public interface IDebugUpdateInfoSettingsPageModel : IDisposable
    {
        /// <summary>
        /// 初期化処理。
        /// </summary>
        /// <param name="dataStore">アプリケーションデータストア。</param>
        /// <param name="param">ナビゲーション引数。</param>
        void Initialize(CommonDataStore dataStore, NavigationParameters param);

        /// <summary>
        /// アップデート確認の有効無効の状態。
        /// </summary>
        ReactiveProperty<bool> IsEnabled { get; }

        /// <summary>
        /// アップデート確認のURL。
        /// </summary>
        ReactiveProperty<string> BaseURL { get; }

        /// <summary>
        /// 端末名から生成されたハッシュ値。
        /// </summary>
        ReactiveProperty<string> HashCodeOfDeviceName { get; }

        /// <summary>
        /// アプリケーションのバージョン情報。
        /// </summary>
        ReactiveProperty<string> VersionCodeOfApp { get; }

        /// <summary>
        /// データの保存。
        /// </summary>
        void SaveData();
    }
}
