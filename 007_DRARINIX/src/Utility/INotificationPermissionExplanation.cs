namespace DRARINIX.Utility
{
    /// <summary>
    /// 通知許可を求める時にまずダイアログを表示する情報を表すクラスが継承すべきインターフェースです。
    /// </summary>
    public interface INotificationPermissionExplanation
    {
        /// <summary>
        /// 通知許可を求める時にまずダイアログを表示する必要があるかどうかを取得します。
        /// </summary>
        /// <returns>通知許可を求める時にまずダイアログを表示する場合は <c>true</c>、表示しない場合は <c>false</c> を返します。</returns>
        bool ShouldDisplayDialog();

        /// <summary>
        /// 通知許可を求める時にまずダイアログを表示したかどうかを更新します。
        /// </summary>
        void SetDisplayed();
    }
}
