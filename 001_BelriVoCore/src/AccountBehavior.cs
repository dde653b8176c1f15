using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior;
using BelriVo.Core.Common.Folder;

namespace BelriVo.Core
{
    /// <summary>
    /// The behaviour set of one account, fixed when it is built; search is the same for every account.
    /// </summary>
    public class AccountBehavior : IAccountBehavior
    {
        public ISettingsBehavior SettingsBehavior { get; }
        public IMessageBehavior MessageBehavior { get; }
        public ISearchBehavior SearchBehavior { get; }
        public IProtocolSyncActionBehavior SyncActionBehavior { get; }
        public ISentMailInputCheckBehavior SentMailInputCheckBehavior { get; }
        public IReservedFolderNameChecker ReservedFolderNameChecker { get; }

        public AccountBehavior(ISettingsBehavior settingsBehavior, ISentMailInputCheckBehavior sentMailInputCheckBehavior,
            IMessageBehavior messageBehavior, IProtocolSyncActionBehavior syncActionBehavior, IReservedFolderNameChecker reservedFolderNameChecker)
        {
            SettingsBehavior = settingsBehavior;
            SentMailInputCheckBehavior = sentMailInputCheckBehavior;
            MessageBehavior = messageBehavior;
            SyncActionBehavior = syncActionBehavior;
            ReservedFolderNameChecker = reservedFolderNameChecker;
            SearchBehavior = new SearchBehavior();
        }
    }
}
