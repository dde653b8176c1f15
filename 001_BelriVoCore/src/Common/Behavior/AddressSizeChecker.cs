/*
 * Rejects a message if any single recipient address in To, Cc or Bcc is longer than MaxSize
 * characters, which is 64 by default.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Behavior
{
    public class AddressSizeChecker : IInputChecker
    {
        #region Property

        protected internal virtual int MaxSize { get; } = 64; // see MailComposerAddressInputSizeOverAlertDialogText of localized string
        #endregion

        #region IInputChecker Impl
        public int MaxValue
        {
            get { return MaxSize; }
        }

        public Task<ISentMailInputCheckResult> CheckAsync(IMessage message)
        {
            var addressLists = new[]
            {
                message.To, message.Cc, message.Bcc
            };
            // Null lists are skipped. The message is valid when no list contains an over-long
            // address.
            var isValid = addressLists.Any(
                m => m != null && m.Any(
                    address => !IsValidAddressSize(address.Address))) == false;

            var result = isValid ? new SentMailInputCheckResult(SentMailInputErrorCode.OK) :
                    new SentMailInputCheckResult(SentMailInputErrorCode.AddressSizeOver,
                    string.Format(Resources.AppCoreResources.MailComposerAddressInputSizeOverAlertDialogText, ((ulong)MaxSize).GetByteText()));
            return Task.FromResult((ISentMailInputCheckResult)result);
        }
        #endregion

        internal bool IsValidAddressSize(string address)
        {
            // Counts string Length in UTF-16 code units, not encoded bytes. Null or empty
            // addresses always pass this check.
            return string.IsNullOrEmpty(address) || address.Length <= MaxSize;
        }
    }
}
