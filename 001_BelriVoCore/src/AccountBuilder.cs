/*
 * Fluent builder that collects account settings into one AccountData record and turns it into an
 * IAccount. Each setter writes one field and returns the same builder, so calls chain. Enum-valued
 * settings are converted to their stored form through the Util classes, the reverse of the
 * conversions in Account's getters. Build fills in a missing display name and wraps the record
 * without copying it, so the built account and the builder share one record.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Protocol;

namespace BelriVo.Core
{
    public class AccountBuilder
    {
        /// <summary>
        /// Created together with the builder and shared with every Account that Build returns.
        /// Fields that are never set keep AccountData's defaults.
        /// </summary>
        AccountData _AccountData { get; } = new AccountData();

        public AccountBuilder ProtocolType(ProtocolType value)
        {
            // Stored in converted form; Account.ProtocolType converts it back with
            // ProtocolTypeUtil.ToProtocolType.
            _AccountData.ProtocolType = BelriVo.Core.Protocol.ProtocolTypeUtil.FromProtocolType(value);
            return this;
        }

        public AccountBuilder AccountName(string value)
        {
            _AccountData.AccountName = value;
            return this;
        }

        public AccountBuilder MailAddress(string value)
        {
            _AccountData.MailAddress = value;
            return this;
        }

        public AccountBuilder ReceivePassword(string value)
        {
            _AccountData.ReceivePassword = value;
            return this;
        }

        public AccountBuilder ReceiveUserName(string value)
        {
            _AccountData.ReceiveUserName = value;
            return this;
        }

        public AccountBuilder ServiceType(AccountServiceType value)
        {
            _AccountData.ServiceType = AccountServiceTypeUtil.FromAccountServiceType(value);
            return this;
        }

        public AccountBuilder SendServerAddress(string value)
        {
            _AccountData.SendServerAddress = value;
            return this;
        }

        public AccountBuilder SendPort(int value)
        {
            _AccountData.SendPort = value;
            return this;
        }

        public AccountBuilder SendAuthentication(AccountAuthenticationType value)
        {
            // Authentication is stored through ToInt and read back by Account with
            // ToAccountAuthenticationType; ReceiveAuthentication uses the same pairing.
            _AccountData.SendAuthentication = AccountAuthenticationTypeUtil.ToInt(value);
            return this;
        }

        public AccountBuilder SendOAuth2ServiceType(string serviceType)
        {
            _AccountData.SendOAuth2ServiceType = serviceType;
            return this;
        }

        public AccountBuilder SendSecurity(AccountSecureSocketOptions value)
        {
            _AccountData.SendSecurity = AccountSecureSocketOptionsUtil.FromAccountSecureSocketOptions(value);
            return this;
        }

        public AccountBuilder SendUserName(string value)
        {
            _AccountData.SendUserName = value;
            return this;
        }

        public AccountBuilder SendPassword(string value)
        {
            _AccountData.SendPassword = value;
            return this;
        }

        public AccountBuilder ReceiveServerAddress(string value)
        {
            _AccountData.ReceiveServerAddress = value;
            return this;
        }

        public AccountBuilder ReceivePort(int value)
        {
            _AccountData.ReceivePort = value;
            return this;
        }

        public AccountBuilder ReceiveAuthentication(AccountAuthenticationType value)
        {
            _AccountData.ReceiveAuthentication = AccountAuthenticationTypeUtil.ToInt(value);
            return this;
        }

        public AccountBuilder ReceiveOAuth2ServiceType(string serviceType)
        {
            _AccountData.ReceiveOAuth2ServiceType = serviceType;
            return this;
        }

        public AccountBuilder ReceiveSecurity(AccountSecureSocketOptions value)
        {
            _AccountData.ReceiveSecurity = AccountSecureSocketOptionsUtil.FromAccountSecureSocketOptions(value);
            return this;
        }

        /// <summary>
        /// Passed through unchanged with no range check, so zero or negative values reach the
        /// record exactly as given.
        /// </summary>
        public AccountBuilder PollingInterval(long value)
        {
            _AccountData.PollingInterval = value;
            return this;
        }

        public AccountBuilder PushAccountId(string value)
        {
            _AccountData.PushAccountId = value;
            return this;
        }

        public AccountBuilder DeviceId(string value)
        {
            _AccountData.DeviceId = value;
            return this;
        }

        public AccountBuilder ExchangeSyncKey(string value)
        {
            _AccountData.ExchangeSyncKey = value;
            return this;
        }

        public AccountBuilder ExchangePolicyKey(string value)
        {
            _AccountData.ExchangePolicyKey = value;
            return this;
        }

        public AccountBuilder ExchangeFilterType(int value)
        {
            _AccountData.ExchangeFilterType = value;
            return this;
        }

        public AccountBuilder RemovePeriodDays(int value)
        {
            _AccountData.RemovePeriodDays = value;
            return this;
        }

        public AccountBuilder MainPageGroupCollapsed(bool value)
        {
            _AccountData.MainPageGroupCollapsed = value;
            return this;
        }

        public AccountBuilder TelNo(string value)
        {
            _AccountData.TelNo = value;
            return this;
        }

        /// <summary>
        /// Calling Build twice returns two Account objects over the same record, and setters called
        /// after Build change what the earlier results report.
        /// </summary>
        public IAccount Build()
        {
            // Only null triggers the fallback. An empty AccountName is kept, and if MailAddress is
            // also null the name stays null.
            if (_AccountData.AccountName == null)
            {
                _AccountData.AccountName = _AccountData.MailAddress;
            }

            return new Account(_AccountData);
        }
    }
}
