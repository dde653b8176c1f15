using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Utility;
using Prism.Navigation;

namespace DRARINIX.Utility
{
    /// <summary>
    /// The core's mailto sheet; a message is composed only to addresses the account's protocol
    /// accepts (an M-IMAP account takes addresses of at most 64 bytes).
    /// </summary>
    public class DrarinixMailToUriAction : MailToUriAction
    {
        private readonly bool _isImap4;

        public DrarinixMailToUriAction(Uri uri, bool isImap4) : base(uri)
        {
            _isImap4 = isImap4;
        }

        protected override Task ComposeMessageWithAddress(INavigationService navigationService, IEnumerable<string> addresses)
        {
            var validator = AddressValidatorFactory.Instance.Get(_isImap4 ? ProtocolType.IMAP : ProtocolType.MIMAP);
            var accepted = addresses.Where(address => validator.ValidateAddress(address) == AddressValidatedResult.Valid);
            return base.ComposeMessageWithAddress(navigationService, accepted);
        }
    }
}
