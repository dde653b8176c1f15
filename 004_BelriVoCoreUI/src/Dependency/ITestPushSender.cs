namespace BelriVo.Core.UI.Dependency
{
    /// <summary>
    /// テスト用のプッシュ通知を送信する機能のインターフェース。
    /// </summary>
    public interface ITestPushSender
    {
        /// <summary>
        /// オンメモリのタグ情報からNotificationBodyオブジェクトを生成して、
        /// ローカルプッシュ通知します。
        /// </summary>
        /// <param name="data">オンメモリ内のタグ情報。</param>
        void Send(byte[] data);
    }
}
