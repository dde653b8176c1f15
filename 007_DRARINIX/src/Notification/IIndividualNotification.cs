namespace DRARINIX.Notification
{
    /// <summary>
    /// 個別メールの通知情報を管理するインターフェースです。
    /// </summary>
    public interface IIndividualNotification
    {
        /// <summary>
        /// 識別子を取得します。
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 個別メールのアドレスを取得します。
        /// </summary>
        string Address { get; }
    }
}
