/*
 * Adds more gates to the base send/receive readiness check. The checks run in order: the base
 * result, then backup readiness, then the account recoverer, and the first one that fails decides
 * the error code.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Data.Models;
using System.Threading.Tasks;
using Unity;
using DRARINIX.Backup;

namespace BelriVo.Core.Protocol
{
    public class DrarinixProtocolTaskUtil : ProtocolTaskUtil
    {
        /// <summary>
        /// 送受信可能のチェック
        /// </summary>
        public async override Task<ProtocolErrorCodes> CanSendAndReceiveAsync(SessionType sessionType, CommonDataStore dataStore)
        {
            ProtocolErrorCodes result = await base.CanSendAndReceiveAsync(sessionType, dataStore);
            if (result != ProtocolErrorCodes.NONE)
            {
                return result;
            }
            // Runs only after the base check returns NONE; a false result becomes
            // FAILED_TO_BACKUP.
            bool isBackupFileReady_DRARINIX = await BackupFileUtility.CanBackupAsync();
            if (isBackupFileReady_DRARINIX == false)
            {
                return ProtocolErrorCodes.FAILED_TO_BACKUP;
            }
            IAccountRecoverer accountRecoverer = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IAccountRecoverer>();

            if (accountRecoverer.IsRecovered())
            {
                return ProtocolErrorCodes.RECOVERING_NOT_FINISHED;
            }
            return ProtocolErrorCodes.NONE;
        }
    }
}
