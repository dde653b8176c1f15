using BelriVo.Core.Protocol;

namespace DRARINIX.Common.Protocol
{
    /// <summary>
    /// M-IMAP addresses are limited to 64 bytes, as its sent-mail input check is; other protocols
    /// keep the core's validators.
    /// </summary>
    public class DrarinixAddressValidatorFactory : DefaultAddressValidatorFactory
    {
        private const int MImapMaxAddressBytes = 64;

        public override IAddressValidator Get(ProtocolType type)
        {
            if (type == ProtocolType.MIMAP)
                return new EmailAddressValidator(MImapMaxAddressBytes);
            else
                return base.Get(type);
        }
    }
}
