/*
 * Rejects a message whose To, Cc and Bcc recipients together exceed MaxCount, which is 30 by
 * default.
 */
using Prism.Events;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Unity.Resolution;

namespace BelriVo.Core.Common.Behavior
{
    public class AddressCountChecker : IInputChecker
    {
        #region Property
        /// <summary>
        /// Virtual so a derived checker can change the limit; MaxValue reports the same number.
        /// </summary>
        protected internal virtual int MaxCount { get; } = 30;
        #endregion

        #region IInputChecker Impl
        public int MaxValue
        {
            get { return MaxCount; }
        }

        public Task<ISentMailInputCheckResult> CheckAsync(IMessage message)
        {
            // Null lists count as zero. Example: 20 To, 8 Cc and 3 Bcc give 31, which is above 30,
            // so the result is AddressCountOver with the limit formatted into the text; exactly 30
            // passes.
            var toCount = (message.To == null) ? 0 : message.To.Count();
            var ccCount = (message.Cc == null) ? 0 : message.Cc.Count();
            var bccCount = (message.Bcc == null) ? 0 : message.Bcc.Count();
            return Task.FromResult((ISentMailInputCheckResult)(toCount + ccCount + bccCount <= MaxCount
                ? new SentMailInputCheckResult(SentMailInputErrorCode.OK)
                : new SentMailInputCheckResult(SentMailInputErrorCode.AddressCountOver,
                    string.Format(Resources.AppCoreResources.MailComposerAddressInputCountOverAlertDialogText, MaxCount))));
        }
        #endregion
    }
}
