/*
 * Accepts every message: CheckAsync returns OK without inspecting attachments, and MaxSize,
 * int.MaxValue by default, only feeds MaxValue.
 */
using BelriVo.Core.DataStore;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Behavior
{
    public class AttachmentSizeChecker : IInputChecker
    {
        #region Property
        protected internal virtual int MaxSize { get; } = int.MaxValue;
        #endregion

        #region IInputChecker Impl
        public int MaxValue
        {
            get { return MaxSize; }
        }

        /// <summary>
        /// Completes synchronously through Task.FromResult, like the other checkers that do no I/O.
        /// </summary>
        public Task<ISentMailInputCheckResult> CheckAsync(IMessage message)
        {
            var result = new SentMailInputCheckResult(SentMailInputErrorCode.OK);
            return Task.FromResult((ISentMailInputCheckResult)result);
        }
        #endregion
    }
}
