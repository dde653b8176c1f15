using System;

namespace BelriVo.Core
{
    /// <summary>
    /// Converts the stored integer to the enum and back; a value that names no member throws.
    /// </summary>
    public static class AccountServiceTypeUtil
    {
        public static AccountServiceType ToAccountServiceType(int value)
        {
            if (!Enum.IsDefined(typeof(AccountServiceType), value))
            {
                throw new ArgumentException();
            }
            return (AccountServiceType)value;
        }

        public static int FromAccountServiceType(AccountServiceType value)
        {
            return ToInt(value);
        }

        public static int ToInt(AccountServiceType value)
        {
            if (!Enum.IsDefined(typeof(AccountServiceType), value))
            {
                throw new ArgumentException();
            }
            return (int)value;
        }
    }

    public static class AccountAuthenticationTypeUtil
    {
        public static AccountAuthenticationType ToAccountAuthenticationType(int value)
        {
            if (!Enum.IsDefined(typeof(AccountAuthenticationType), value))
            {
                throw new ArgumentException();
            }
            return (AccountAuthenticationType)value;
        }

        public static int ToInt(AccountAuthenticationType value)
        {
            if (!Enum.IsDefined(typeof(AccountAuthenticationType), value))
            {
                throw new ArgumentException();
            }
            return (int)value;
        }
    }

    public static class AccountSecureSocketOptionsUtil
    {
        public static AccountSecureSocketOptions ToAccountSecureSocketOptions(int value)
        {
            if (!Enum.IsDefined(typeof(AccountSecureSocketOptions), value))
            {
                throw new ArgumentException();
            }
            return (AccountSecureSocketOptions)value;
        }

        public static int FromAccountSecureSocketOptions(AccountSecureSocketOptions value)
        {
            if (!Enum.IsDefined(typeof(AccountSecureSocketOptions), value))
            {
                throw new ArgumentException();
            }
            return (int)value;
        }
    }
}
