/*
 * Rejects a message whose body text exceeds MaxSize, measured in UTF-8 bytes. MaxSize defaults to
 * int.MaxValue.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.Common.Behavior
{
    public class BodySizeChecker : IInputChecker
    {
        #region Property
        protected internal virtual int MaxSize { get; } = 2147483647;
        #endregion

        #region IInputChecker Impl
        public int MaxValue
        {
            get { return MaxSize; }
        }

        /// <summary>
        /// Of the checkers here, this is the only one that awaits. The body is loaded through
        /// GetBodyDataAsync before IStringUtil, resolved from the shared container, measures it.
        /// The limit is shown through GetByteText, so the default reads as 1G.
        /// </summary>
        public async Task<ISentMailInputCheckResult> CheckAsync(IMessage message)
        {

            var body = await message.GetBodyDataAsync();
            var stringUtil = DependencyManager.Instance.Container.Resolve<IStringUtil>();
            return (stringUtil.GetUtf8Size(body) <= MaxSize) ?
                new SentMailInputCheckResult(SentMailInputErrorCode.OK) :
                new SentMailInputCheckResult(SentMailInputErrorCode.BodySizeOver,
                string.Format(Resources.AppCoreResources.MailComposerBodyTextInputSizeOverAlertDialogText, ((ulong)MaxSize).GetByteText()));
        }
        #endregion
    }
}
