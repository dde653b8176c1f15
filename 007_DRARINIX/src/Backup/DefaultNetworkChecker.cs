/*
 * Network check whose TryLock forwards the action to MailCoreOperation.TryLock and returns its
 * result.
 */
namespace DRARINIX.Backup
{
    /// <summary>
    /// ネットワーク確認の為の機能を実装したクラス.
    /// このクラスはKDDI専用であり、共通でクラスが必要な場合は移植する必要がある.
    /// </summary>
    public class DefaultNetworkChecker : INetworkChecker
    {
        public bool TryLock(System.Action action)
        {
            return MailCoreOperation.TryLock ( action );
        }
    }
}
