/*
 * Rejects a message whose subject exceeds MaxSize, measured in UTF-8 bytes by IStringUtil resolved
 * from the shared container. MaxSize defaults to int.MaxValue.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.Common.Behavior
{
    public class SubjectSizeChecker : IInputChecker
    {
        #region Property
        protected internal virtual int MaxSize { get; } = 2147483647;
        #endregion

        #region IInputChecker Impl
        public int MaxValue
        {
            get { return MaxSize; }
        }

        public Task<ISentMailInputCheckResult> CheckAsync(IMessage message)
        {
            var stringUtil = DependencyManager.Instance.Container.Resolve<IStringUtil>();
            // The check runs synchronously. On failure the limit is formatted with GetByteText, so
            // the default appears as 1G and an override of 255 appears as 255.
            return Task.FromResult((ISentMailInputCheckResult)(stringUtil.GetUtf8Size(message.Subject) <= MaxSize ?
                new SentMailInputCheckResult(SentMailInputErrorCode.OK) : new SentMailInputCheckResult(SentMailInputErrorCode.SubjectSizeOver, string.Format(Resources.AppCoreResources.MailComposerSubjectInputSizeOverAlertDialogText, ((ulong)MaxSize).GetByteText()))));
        }
        #endregion
    }
}
