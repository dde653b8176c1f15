using System;
using BelriVo.Core;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Utility;

namespace DRARINIX.Utility
{
    /// <summary>
    /// The core's URI actions, with the mailto action that keeps to the addresses the account's
    /// protocol accepts.
    /// </summary>
    public class DrarinixUriActionFactory : CoreUriActionFactory
    {
        public override IUriAction NewInstance(IAccount account, Uri uri)
        {
            if (uri != null && uri.Scheme == "mailto")
                return new DrarinixMailToUriAction(uri, account?.ProtocolType == ProtocolType.Imap4);

            return base.NewInstance(account, uri);
        }
    }
}
