using System.Collections.Generic;

namespace DRARINIX.Settings
{
    /// <summary>
    /// バッテリー最適化を除外するキーを管理するインターフェース
    /// </summary>
    public interface IDrarinixIgnoringBatteryOptimizations
    {
        /// <summary>
        /// OSバージョンアップ時[Android：P]にモデル判定をしたVersionを取得します。
        /// </summary>
        string GetInternalVersionLastCheckedToBatteryOptimization();

        /// <summary>
        /// OSバージョンアップ時[Android：P]にモデル判定をしたVersionを設定します。
        /// </summary>
        void SetInternalVersionLastCheckedToBatteryOptimization(string internalVersion);

        /// <summary>
        /// OSバージョンアップ時[Android：P]にモデル判定をしたVersionを取得します。
        /// </summary>
        string GetOsVersionLastCheckedToBatteryOptimization();

        /// <summary>
        /// 「OSVersion.PreferencesVersion」とキーを設定し、判定をしたVersionを設定します。
        /// </summary>
        void SetOsVersionLastCheckedToBatteryOptimization(string osVersion);

        /// <summary>
        /// インストールからナビゲーションから遷移したかの判定
        /// </summary>
        bool IsCheckedFromNavigation();
        
        /// <summary>
        /// インストールからナビゲーションから遷移したかの判定を設定
        /// </summary>
        void SetCheckedFromNavigation(bool isChecked);

        /// <summary>
        /// バッテリー最適化確認が必要な対象モデルおよびOSバージョンを取得する
        /// </summary>
        IList<(string model, string osVersion)> GetModelsAndOsVersionsNeedToCheckIgnoringBatteryOptimizationsWhenOsUpdated();
        
        /// <summary>
        /// バッテリー最適化確認が必要な対象モデルおよびOSバージョンかどうかを判定する
        /// </summary>
        bool CheckModelAndOsVersionNeedToIgnoringBatteryOptimizations();
    }
}
