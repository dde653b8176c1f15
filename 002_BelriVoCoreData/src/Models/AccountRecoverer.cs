/*
 * Answers IAccountRecoverer with fixed values. SetIsRecovered discards its argument, IsRecovered
 * and CanRecoverAccounts return false for any input, and RecoverAccounts and RecoverFinished throw
 * NotImplementedException when called.
 */
using System;
using System.Collections.Generic;

namespace BelriVo.Core.Data.Models
{
    public class AccountRecoverer : IAccountRecoverer
    {
        public void SetIsRecovered(bool isRecovered)
        {
        }

        public bool IsRecovered()
        {
            return false;
        }

        public bool CanRecoverAccounts(Exception cause)
        {
            return false;
        }

        public IEnumerable<AccountData> RecoverAccounts(IList<FolderData> folderDatas)
        {
            throw new NotImplementedException("This class is not implemented in std version yet.");
        }

        public void RecoverFinished(bool isSucceed)
        {
            throw new NotImplementedException("This class is not implemented in std version yet.");
        }
    }
}
