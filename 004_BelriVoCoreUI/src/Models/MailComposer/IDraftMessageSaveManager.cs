/*
 * Declares draft-saving types for the mail composer: an internal DraftUpdateState with Updating
 * and Complete, and an EventResult of SUCCESS or ERROR. It also declares IDraftMessageSaveManager,
 * which exposes the draft folder and an optional draft message id. That manager registers a target
 * message, caches draft folder information, builds, saves and flushes.
 */
using System;
using System.Collections.Generic;

using System.Threading.Tasks;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Models.MailComposer
{
    internal enum DraftUpdateState
    {
        Updating,
        Complete
    }

    public enum EventResult
    {
        SUCCESS, ERROR
    }

    public interface IDraftMessageSaveManager : IDisposable
    {
        IFolder DraftFolder { get; }

        // nullable
        long? DraftMessageId { get; }

        Task RegistTargetMessage(long messageId);

        Task CacheDraftFolderInfo();

        bool GetFlag();

        void Build(IMessageBuilder builder);

        Task SaveAsync(IMessage targetMessage, string bodyMessage, IEnumerable<IAttachmentHolder> attachments, bool forceSyncRemote);

        Task FlushAsync();
    }
}
