using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Files;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.MailComposer
{
    /// <summary>
    /// Source message of a reply, forward or edit, read from the data store by its id when the
    /// composer asks for it. Its attachments are taken over through ForwardedAttachmentHolder, so
    /// there are no picked files to extract.
    /// </summary>
    public class ComposerMessageHolder : IComposerMessageHolder
    {
        public long MessageId { get; }

        public IMessage CachedMessage { get; private set; }

        public ComposerMessageHolder(long messageId)
        {
            MessageId = messageId;
        }

        public async Task<IMessage> GetMessageAsync(CommonDataStore dataStore)
        {
            var messages = await dataStore.GetMessageRx(new List<long> { MessageId }).ToList();
            CachedMessage = messages.FirstOrDefault();
            return CachedMessage;
        }

        /// <summary>
        /// Null until GetMessageAsync has loaded the message.
        /// </summary>
        public Task<string> GetBodyAsync()
        {
            return CachedMessage?.GetBodyDataAsync() ?? Task.FromResult<string>(null);
        }

        public IEnumerable<FilePickResult> ExtractAttachments()
        {
            return new List<FilePickResult>();
        }

        public Task<bool> HasAttachment()
        {
            return Task.FromResult(CachedMessage?.Attachment?.Any() ?? false);
        }
    }
}
