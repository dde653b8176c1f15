/*
 * Keeps every base checker and only fixes ProtocolType to IMAP_SMTP, which AddressChecker uses to
 * pick its validator.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Behavior
{
    public class ImapSentMailInputCheckBehavior : AbstractSentMailInputCheckBehavior
    {
        public override ProtocolType ProtocolType
        {
            get { return ProtocolType.IMAP_SMTP; }
        }
    }
}
