/*
 * Supplies AbstractUpdateInformationBehavior with the base address used for update-notification
 * checks. All other behavior comes from that base class.
 */
using DRARINIX.Common.Account;
using BelriVo.Core.Common.Behavior;

namespace DRARINIX.Behavior
{
    public class DrarinixUpdateInformationBehavor : AbstractUpdateInformationBehavior
    {
        /// <summary>
        /// アップデート通知確認を行う URL を保持する.
        /// xml ファイルは外部に保存しておく.
        /// </summary>
        protected override string BaseUrl { get; } = "http://media.example/email/files/u/";

        public DrarinixUpdateInformationBehavor()
        {
        }
    }
}
