using BelriVo.Core.UI;
using Prism.Navigation;

namespace DRARINIX.Utility
{
    /// <summary>
    /// 通知許可を求める時にまずダイアログを表示するユースケースのクラスが継承すべきインターフェースです。
    /// </summary>
    public interface INotificationPermissionAlertDialog
    {
        /// <summary>
        /// 通知許可を求める時にまずダイアログを表示するダイアログを表示します。
        /// </summary>
        /// <param name="navigationService">ナビゲーションサービス。</param>
        /// <param name="navigationHandler">ナビゲーションハンドラ。</param>
        /// <param name="title">タイトル。</param>
        /// <param name="message">メッセージ。</param>
        /// <param name="positiveButton">ポジティブボタンの表示文字列（OK）。</param>
        /// <param name="negativeButton">ネガティブボタンの表示文字列（キャンセル）。</param>
        void ShowAlertDialog(INavigationService navigationService, INavigationHandler navigationHandler, string title, string message, string positiveButton, string negativeButton);
    }
}
