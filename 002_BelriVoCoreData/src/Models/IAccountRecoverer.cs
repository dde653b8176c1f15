/*
 * Restores accounts from folder data after a failure: decides by exception, recovers, reports
 * completion, and keeps a recovered flag.
 */
using System.Collections.Generic;
using System;

namespace BelriVo.Core.Data.Models
{
    public interface IAccountRecoverer
    {
        void SetIsRecovered(bool isRecovered);
        bool IsRecovered();
        bool CanRecoverAccounts(System.Exception cause);
        IEnumerable<AccountData> RecoverAccounts(IList<FolderData> folderDatas);
        void RecoverFinished(bool isSucceed);
    }
}
