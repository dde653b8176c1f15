using System.Threading.Tasks;

namespace BelriVo.Core.Common.Utility
{
    /// <summary>
    /// Shrinks the image attachments of a mail.
    /// </summary>
    public interface IAttachmentImageResizer
    {
        /// <summary>
        /// Resize add attachment into the mail
        /// </summary>
        Task<AttachmentImageResizerErrorCodes> ResizeAttachments();
    }
}
