using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior;

namespace BelriVo.Core
{
    /// <summary>
    /// The core's resolver: every account gets the IMAP behaviours. The product's resolver
    /// overrides Resolve for its own service types and falls back to this one.
    /// </summary>
    public class AccountBehaviorResolver : IAccountBehaviorResolver
    {
        public virtual IAccountBehavior Resolve(IAccount account)
        {
            return new AccountBehavior(
                new ImapSettingsBehavior(),
                new ImapSentMailInputCheckBehavior(),
                new MessageBehavior(),
                new ImapSyncActionBehavior(account),
                null);
        }
    }
}
