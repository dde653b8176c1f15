namespace BelriVo.Core.UI.Dependency
{
    /// <summary>
    /// MainPageが表示されたタイミングでメッセージを同期するインターフェース。
    /// </summary>
    public interface ISyncMessageOnMainPageAppeared
    {
        /// <summary>
        /// メッセージの同期を実行します。
        /// </summary>
        void SyncMessage();
    }
}
