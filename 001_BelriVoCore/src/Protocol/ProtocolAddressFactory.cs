/*
 * Chooses an address validator by protocol. Instance resolves the factory from the Unity container
 * on each access. The default factory returns an SMS validator for SMS and, for any other type, an
 * email validator built with 256.
 */
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Protocol
{
    public abstract class AddressValidatorFactory
    {
        public static AddressValidatorFactory Instance => DependencyManager.Instance.Container.Resolve<AddressValidatorFactory>();
        public abstract IAddressValidator Get(ProtocolType type);
    }

    public class DefaultAddressValidatorFactory : AddressValidatorFactory
    {
        public override IAddressValidator Get(ProtocolType type)
        {
            if (ProtocolType.SMS == type)
                return new SMSAddressValidator();
            else
                return new EmailAddressValidator(256);
        }
    }
}
