namespace BelriVo.Core.UI.Utility
{
    /// <summary>
    /// ページ遷移のイベントに対する共通処理(OnAppearing、OnDisappearing、OnBackButtonPressed)の呼び出しが
    /// 重複するケースの対策機能を提供するヘルパークラス
    /// 下記の処理の注意事項を参照して使用すること
    /// ・OnAppearing
    /// ・OnDisappearing
    /// ・OnBackButtonPressed
    /// </summary>
    /// <remarks>
    /// OnAppearingが重複して呼ばれた場合でも、初回の呼び出しのみを判別できるようにする。
    /// </remarks>
    public class PageChangedHandlerHelper
    {
        private bool _onPageAppearedCalled; // クラス初期化時はpage appearedされていない

        /// <summary>
        /// ページ遷移イベント（Appearing）の既処理チェックと、初回処理を示すフラグを取得
        /// </summary>
        /// <returns>
        /// this._onPageAppearedCalled: イベントOnAppearingを検知し、既処理フラグが未設定の場合は<c>true</c>、
        ///                          上記以外は<c>false</c>を返す。
        /// </returns>
        /// <remarks>OnAppearingから処理要求された際はAppeared処理と判断できる事を前提とする</remarks>
        public bool OnPageAppeared()
        {
            bool isCalledAppeared = _onPageAppearedCalled; // 既処理フラグは使い回したいので、退避
            _onPageAppearedCalled = true; // 以降はAppearing済みとして扱う
            return !isCalledAppeared; // 既処理結果の反対を初回イベントフラグとして返却
        }

        /// <summary>
        /// ページ遷移イベント(OnDisappearing)でのみ呼ばれることを前提に呼び出すこと
        /// </summary>
        public void OnPageDisappeared()
        {
            _onPageAppearedCalled = false; // 次回のAppearingを初回として扱う
        }
    }
}
