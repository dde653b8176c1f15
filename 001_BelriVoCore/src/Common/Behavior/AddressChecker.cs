/*
 * Validates every To, Cc and Bcc address with the validator for the configured protocol, and
 * reports InvalidAddress at the first address that is not Valid.
 */
using BelriVo.Core.Protocol;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Behavior
{
    public class AddressChecker : IInputChecker
    {
        #region IInputChecker Impl

        public virtual int MaxValue { get; }

        protected internal ProtocolType ProtocolType { get; }

        public AddressChecker(ProtocolType type)
        {
            ProtocolType = type;
        }

        public Task<ISentMailInputCheckResult> CheckAsync(Core.DataStore.IMessage message)
        {
            // Null recipient lists are treated as empty, so a message with only To addresses is
            // still checked without error.
            var address = (message.To ?? Enumerable.Empty<Core.DataStore.IAddress>())
                                .Concat(message.Cc ?? Enumerable.Empty<Core.DataStore.IAddress>())
                                .Concat(message.Bcc ?? Enumerable.Empty<Core.DataStore.IAddress>());

            var validator = AddressValidatorFactory.Instance.Get(ProtocolType);

            // Starts false, so with no recipients at all the loop never runs and the result is
            // InvalidAddress. Otherwise it ends true only if every address validated.
            var isValid = false;
            foreach (var m in address)
            {
                isValid = validator.ValidateAddress(m.Address)
                    == AddressValidatedResult.Valid;
                if (!isValid)
                    break;
            }

            var result = isValid ? new SentMailInputCheckResult(SentMailInputErrorCode.OK) :
                                   new SentMailInputCheckResult(SentMailInputErrorCode.InvalidAddress, Resources.AppCoreResources.MailComposerAddressInputIncorrectAlertDialogText);
            return Task.FromResult((ISentMailInputCheckResult)result);
        }
        #endregion
    }
}
