/*
 * Limits the number of attachments to MaxCount. The default is int.MaxValue, so any attachment
 * count is accepted unless a derived class lowers it.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Behavior
{
    public class AttachmentCountChecker : IInputChecker
    {
        #region Property
        protected internal virtual int MaxCount { get; } = int.MaxValue;
        #endregion

        #region IInputChecker Impl
        public int MaxValue
        {
            get { return MaxCount; }
        }

        public Task<ISentMailInputCheckResult> CheckAsync(IMessage message)
        {
            // Example: with MaxCount overridden to 3, five attachments give AttachmentCountOver
            // and three attachments pass.
            var count = message.Attachment?.Count();
            var max = MaxCount;
            return Task.FromResult((ISentMailInputCheckResult)((count <= max) ? new SentMailInputCheckResult(SentMailInputErrorCode.OK)
                : new SentMailInputCheckResult(SentMailInputErrorCode.AttachmentCountOver, string.Format(Resources.AppCoreResources.MailComposerAttachmentCountOverAlertDialogText, MaxValue))));
        }
        #endregion
    }
}
