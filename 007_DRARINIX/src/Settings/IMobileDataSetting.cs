namespace DRARINIX.Settings
{
    /// <summary>
    /// モバイルデータ通信設定情報を表すクラスが継承すべきインターフェースです。
    /// </summary>
    public interface IMobileDataSetting
    {
        /// <summary>
        /// モバイルデータ通信設定の変更が可能かどうかを取得します。
        /// </summary>
        /// <returns>
        /// モバイルデータ通信設定の変更が可能な場合は <c>true</c>、それ以外の場合は <c>false</c> を返します。
        /// </returns>
        bool IsEnabled();
    }
}
