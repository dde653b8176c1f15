/*
 * Declares awaitable Provide overloads for a data-store attachment and for an attachment holder.
 */
using System.Threading.Tasks;
using BelriVo.Core.Common.MailComposer;

namespace BelriVo.Core.UI.Models.Attachments
{
    public interface ISelectedAttachmentProvider
    {
        Task Provide(DataStore.IAttachment attachment);
        Task Provide(IAttachmentHolder attachment);
    }
}
