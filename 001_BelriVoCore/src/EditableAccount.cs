using BelriVo.Core.Data;
using BelriVo.Core.Protocol;

namespace BelriVo.Core
{
    /// <summary>
    /// A changeable copy of an account; the copy is what gets saved, the original stays as it was.
    /// </summary>
    public class EditableAccount : IAccount
    {
        public int AccountId { get; private set; }
        public ProtocolType ProtocolType { get; set; }
        public string AccountName { get; set; }
        public string MailAddress { get; set; }
        public string ReceivePassword { get; set; }
        public string ReceiveUserName { get; set; }
        public AccountServiceType ServiceType { get; set; }
        public string SendServerAddress { get; set; }
        public int SendPort { get; set; }
        public AccountAuthenticationType SendAuthentication { get; set; }
        public string SendOAuth2ServiceType { get; set; }
        public AccountSecureSocketOptions SendSecurity { get; set; }
        public string SendUserName { get; set; }
        public string SendPassword { get; set; }
        public string ReceiveServerAddress { get; set; }
        public int ReceivePort { get; set; }
        public AccountAuthenticationType ReceiveAuthentication { get; set; }
        public string ReceiveOAuth2ServiceType { get; set; }
        public AccountSecureSocketOptions ReceiveSecurity { get; set; }
        public long PollingInterval { get; set; }
        public string FolderDelimiter { get; set; }
        public string PushAccountId { get; set; }
        public string DeviceId { get; set; }
        public string ExchangeSyncKey { get; set; }
        public string ExchangePolicyKey { get; set; }
        public int ExchangeFilterType { get; set; }
        public int RemovePeriodDays { get; set; }
        public bool MainPageGroupCollapsed { get; set; }
        public bool UserFolderCollapsed { get; set; }
        public string TelNo { get; set; }

        public EditableAccount(IAccount account)
        {
            AccountId = account.AccountId;
            ProtocolType = account.ProtocolType;
            AccountName = account.AccountName;
            MailAddress = account.MailAddress;
            ReceivePassword = account.ReceivePassword;
            ReceiveUserName = account.ReceiveUserName;
            ServiceType = account.ServiceType;
            SendServerAddress = account.SendServerAddress;
            SendPort = account.SendPort;
            SendAuthentication = account.SendAuthentication;
            SendOAuth2ServiceType = account.SendOAuth2ServiceType;
            SendSecurity = account.SendSecurity;
            SendUserName = account.SendUserName;
            SendPassword = account.SendPassword;
            ReceiveServerAddress = account.ReceiveServerAddress;
            ReceivePort = account.ReceivePort;
            ReceiveAuthentication = account.ReceiveAuthentication;
            ReceiveOAuth2ServiceType = account.ReceiveOAuth2ServiceType;
            ReceiveSecurity = account.ReceiveSecurity;
            PollingInterval = account.PollingInterval;
            FolderDelimiter = account.FolderDelimiter;
            PushAccountId = account.PushAccountId;
            DeviceId = account.DeviceId;
            ExchangeSyncKey = account.ExchangeSyncKey;
            ExchangePolicyKey = account.ExchangePolicyKey;
            ExchangeFilterType = account.ExchangeFilterType;
            RemovePeriodDays = account.RemovePeriodDays;
            MainPageGroupCollapsed = account.MainPageGroupCollapsed;
            UserFolderCollapsed = account.UserFolderCollapsed;
            TelNo = account.TelNo;
        }

        public AccountData ToAccountData()
        {
            return new AccountData
            {
                AccountId = AccountId,
                ProtocolType = ProtocolTypeUtil.FromProtocolType(ProtocolType),
                AccountName = AccountName,
                MailAddress = MailAddress,
                ReceivePassword = ReceivePassword,
                ReceiveUserName = ReceiveUserName,
                ServiceType = AccountServiceTypeUtil.FromAccountServiceType(ServiceType),
                SendServerAddress = SendServerAddress,
                SendPort = SendPort,
                SendAuthentication = AccountAuthenticationTypeUtil.ToInt(SendAuthentication),
                SendOAuth2ServiceType = SendOAuth2ServiceType,
                SendSecurity = AccountSecureSocketOptionsUtil.FromAccountSecureSocketOptions(SendSecurity),
                SendUserName = SendUserName,
                SendPassword = SendPassword,
                ReceiveServerAddress = ReceiveServerAddress,
                ReceivePort = ReceivePort,
                ReceiveAuthentication = AccountAuthenticationTypeUtil.ToInt(ReceiveAuthentication),
                ReceiveOAuth2ServiceType = ReceiveOAuth2ServiceType,
                ReceiveSecurity = AccountSecureSocketOptionsUtil.FromAccountSecureSocketOptions(ReceiveSecurity),
                PollingInterval = PollingInterval,
                FolderDelimiter = FolderDelimiter,
                PushAccountId = PushAccountId,
                DeviceId = DeviceId,
                ExchangeSyncKey = ExchangeSyncKey,
                ExchangePolicyKey = ExchangePolicyKey,
                ExchangeFilterType = ExchangeFilterType,
                RemovePeriodDays = RemovePeriodDays,
                MainPageGroupCollapsed = MainPageGroupCollapsed,
                UserFolderCollapsed = UserFolderCollapsed,
                TelNo = TelNo
            };
        }
    }
}
