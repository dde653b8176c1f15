/*
 * Runs a fixed sequence of input checks on an outgoing message and returns the first failure, or
 * OK when every check passes. GetCheckerList builds the sequence from one virtual factory method
 * per check, so a derived behavior can replace a single checker or the whole list. ProtocolType is
 * passed to the address checker, which uses it to pick the validator.
 */
using System;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System.Threading.Tasks;
using BelriVo.Core.Dependency;

namespace BelriVo.Core.Common.Behavior
{
    public abstract class AbstractSentMailInputCheckBehavior : ISentMailInputCheckBehavior
    {

        #region ISentMailInputCheckBehavior implementation
        public virtual ProtocolType ProtocolType { get; }

        /// <summary>
        /// Checks run one at a time in list order and stop at the first non-OK result, so later
        /// checkers are never awaited after a failure. For example, too many recipients reports
        /// AddressCountOver even if the body is also too large.
        /// </summary>
        public virtual async Task<ISentMailInputCheckResult> CheckSentMailInputAsync(IMessage message)
        {
            var checkerList = GetCheckerList();

            foreach (var checker in checkerList)
            {
                var result = await checker.CheckAsync(message);
                if (result.ErrorCode != SentMailInputErrorCode.OK)
                    return result;
            }
            return new SentMailInputCheckResult(SentMailInputErrorCode.OK);
        }

        #endregion

        #region Protected or Internal method
        /// <summary>
        /// The order of this list decides which error the user sees first when several apply. New
        /// checker instances are created on every call.
        /// </summary>
        protected internal virtual IInputChecker[] GetCheckerList()
        {
            return new IInputChecker[]
            {
                GetAddressCountChecker(),
                GetAddressSizeChecker(),
                GetAddressChecker(),
                GetSubjectSizeChecker(),
                GetBodySizeChecker(),
                GetAttachmentCountChecker(),
                GetAttachmentSizeChecker(),
                GetAttachmentNameSizeChecker()
            };
        }

        public virtual IInputChecker GetAddressCountChecker()
        {
            return new AddressCountChecker();
        }

        public virtual IInputChecker GetAddressSizeChecker()
        {
            return new AddressSizeChecker();
        }

        public virtual IInputChecker GetAddressChecker()
        {
            return new AddressChecker(ProtocolType);
        }

        public virtual IInputChecker GetSubjectSizeChecker()
        {
            return new SubjectSizeChecker();
        }

        public virtual IInputChecker GetBodySizeChecker()
        {
            return new BodySizeChecker();
        }

        public virtual IInputChecker GetAttachmentCountChecker()
        {
            return new AttachmentCountChecker();
        }

        public virtual IInputChecker GetAttachmentSizeChecker()
        {
            return new AttachmentSizeChecker();
        }

        public virtual IInputChecker GetAttachmentNameSizeChecker()
        {
            return new AttachmentNameSizeChecker();
        }
        #endregion

    }
}
