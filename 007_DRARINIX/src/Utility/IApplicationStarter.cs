namespace DRARINIX.Utility
{
    /// <summary>
    /// アプリケーションを起動するための機能を表すインターフェースです。
    /// </summary>
    public interface IApplicationStarter
    {
        /// <summary>
        /// アプリを再起動します。
        /// </summary>
        void RebootApplication();
    }
}
