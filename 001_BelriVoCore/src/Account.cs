/*
 * Read-only view over a stored AccountData record, exposing its fields through the IAccount
 * interface. Plain fields pass through unchanged. The stored encodings of protocol, service type,
 * authentication and socket security are turned into enums on every read through the matching Util
 * classes, so nothing is cached and a change to the underlying record shows up on the next read.
 * Instances are created inside the assembly, by AccountBuilder.Build and by AccountManager from
 * data the local store returns. ToAccountData hands the record back for storage.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Protocol;

namespace BelriVo.Core
{
    class Account : IAccount
    {
        /// <summary>
        /// Every property reads from this record. It is set once by the constructor and never
        /// replaced, though its contents can still change through the same reference.
        /// </summary>
        AccountData _accountData { get; }

        public int AccountId { get { return _accountData.AccountId; } }

        /// <summary>
        /// Converted on each access rather than held as an enum. AccountBuilder.ProtocolType writes
        /// the value through the reverse conversion, FromProtocolType.
        /// </summary>
        public ProtocolType ProtocolType { get { return BelriVo.Core.Protocol.ProtocolTypeUtil.ToProtocolType(_accountData.ProtocolType); } }

        public string AccountName { get { return _accountData.AccountName; } }

        public string MailAddress { get { return _accountData.MailAddress; } }

        public string ReceivePassword { get { return _accountData.ReceivePassword; } }

        public string ReceiveUserName { get { return _accountData.ReceiveUserName; } }

        public AccountServiceType ServiceType { get { return AccountServiceTypeUtil.ToAccountServiceType(_accountData.ServiceType); } }

        public string SendServerAddress { get { return _accountData.SendServerAddress; } }

        public int SendPort { get { return _accountData.SendPort; } }

        public AccountAuthenticationType SendAuthentication { get { return AccountAuthenticationTypeUtil.ToAccountAuthenticationType(_accountData.SendAuthentication); } }

        public string SendOAuth2ServiceType { get { return _accountData.SendOAuth2ServiceType; } }

        public AccountSecureSocketOptions SendSecurity { get { return AccountSecureSocketOptionsUtil.ToAccountSecureSocketOptions(_accountData.SendSecurity); } }

        public string SendUserName { get { return _accountData.SendUserName; } }

        public string SendPassword { get { return _accountData.SendPassword; } }

        public string ReceiveServerAddress { get { return _accountData.ReceiveServerAddress; } }

        public int ReceivePort { get { return _accountData.ReceivePort; } }

        public AccountAuthenticationType ReceiveAuthentication { get { return AccountAuthenticationTypeUtil.ToAccountAuthenticationType(_accountData.ReceiveAuthentication); } }

        public string ReceiveOAuth2ServiceType { get { return _accountData.ReceiveOAuth2ServiceType; } }

        public AccountSecureSocketOptions ReceiveSecurity { get { return AccountSecureSocketOptionsUtil.ToAccountSecureSocketOptions(_accountData.ReceiveSecurity); } }

        public long PollingInterval { get { return _accountData.PollingInterval; } }

        public string FolderDelimiter { get { return _accountData.FolderDelimiter; } }

        public string PushAccountId { get { return _accountData.PushAccountId; } }

        public string DeviceId { get { return _accountData.DeviceId; } }

        public string ExchangeSyncKey { get { return _accountData.ExchangeSyncKey; } }

        public string ExchangePolicyKey { get { return _accountData.ExchangePolicyKey; } }

        public int ExchangeFilterType { get { return _accountData.ExchangeFilterType; } }

        public int RemovePeriodDays { get { return _accountData.RemovePeriodDays; } }

        public bool MainPageGroupCollapsed { get { return _accountData.MainPageGroupCollapsed; } }

        public bool UserFolderCollapsed { get { return _accountData.UserFolderCollapsed; } }

        public string TelNo { get { return _accountData.TelNo; } }

        internal Account(AccountData data)
        {
            _accountData = data;
        }

        /// <summary>
        /// Returns the wrapped instance itself, not a copy, so changes made to the result are seen
        /// by this Account as well. AccountManager passes it straight to the local store.
        /// </summary>
        public AccountData ToAccountData()
        {
            return _accountData;
        }
    }
}
