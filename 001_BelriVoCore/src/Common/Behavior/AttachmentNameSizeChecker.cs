/*
 * Rejects a message if any attachment's file name exceeds MaxSize, measured in UTF-8 bytes by the
 * resolved IStringUtil.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using System.Linq;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.Common.Behavior
{
    public class AttachmentNameSizeChecker : IInputChecker
    {
        #region Property
        protected internal virtual int MaxSize { get; } = int.MaxValue;
        #endregion

        #region IInputChecker Impl
        public int MaxValue
        {
            get { return MaxSize; }
        }

        public Task<ISentMailInputCheckResult> CheckAsync(IMessage message)
        {
            // Resolved from the shared container on each call rather than injected.
            var stringUtil = DependencyManager.Instance.Container.Resolve<IStringUtil>();
            // The first name over the limit ends the scan. The error text shows the limit through
            // GetByteText, so a MaxSize of 255 reads as 255 and 2048 reads as 2K.
            return Task.FromResult((ISentMailInputCheckResult)((message.Attachment.Any(m => MaxSize < stringUtil.GetUtf8Size(m.FileName)))
                ? new SentMailInputCheckResult(SentMailInputErrorCode.AttachmentNameSizeOver, string.Format(Resources.AppCoreResources.MailComposerAttachmentNameSizeOverAlertDialogText, ((ulong)MaxSize).GetByteText()))
                : new SentMailInputCheckResult(SentMailInputErrorCode.OK)));
        }
        #endregion
    }
}
