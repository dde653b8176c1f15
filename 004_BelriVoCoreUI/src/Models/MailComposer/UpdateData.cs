/*
 * Holds the target message, body text, attachments and remote-sync flag that travel together as
 * one update request; every property is read-only after construction.
 */
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.Utility;
using System.Collections.Generic;

namespace BelriVo.Core.UI.Models.MailComposer
{
    class UpdateData
    {
        internal IMessage TargetMessage { get; }
        internal string BodyMessage { get; }
        internal IList<IAttachmentHolder> Attachments { get; }
        internal bool ForceSyncRemote { get; }

        internal UpdateData(IMessage targetMessage, string bodyMessage, IEnumerable<IAttachmentHolder> attachments, bool forceSyncRemote)
        {
            TargetMessage = targetMessage;
            BodyMessage = bodyMessage;
            // Copies the sequence into a new list, so later changes to the caller's collection do
            // not reach this object; a null sequence throws here.
            Attachments = new List<IAttachmentHolder>(attachments);
            ForceSyncRemote = forceSyncRemote;
        }
    }
}
