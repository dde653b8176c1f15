using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Provider
{
    /// <summary>
    /// Resolves a mail domain to the provider whose servers it uses; an unknown domain gives null.
    /// </summary>
    public class MessageServiceProviderResolver : IMessageServiceProviderResolver
    {
        public IMessageServiceProvider Resolve(string domain, ProtocolType protocolType = ProtocolType.IMAP_SMTP)
        {
            switch (domain?.ToLowerInvariant())
            {
                case "gmail.com":
                case "googlemail.com":
                    return new MessageServiceProvider(AccountServiceType.Gmail, "imap.gmail.com", 993, "smtp.gmail.com", 465);
                case "yahoo.co.jp":
                    return new MessageServiceProvider(AccountServiceType.YahooMail, "imap.mail.yahoo.co.jp", 993, "smtp.mail.yahoo.co.jp", 465);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Builds an IMAP/SMTP account on one provider's servers, over SSL on both sides.
    /// </summary>
    public class MessageServiceProvider : IMessageServiceProvider
    {
        readonly AccountServiceType _serviceType;
        readonly string _imapHost;
        readonly int _imapPort;
        readonly string _smtpHost;
        readonly int _smtpPort;
        string _mailAddress;
        string _password;
        AccountAuthenticationType _authenticationType = AccountAuthenticationType.UserNamePassword;
        string _oAuth2ServiceType;

        public MessageServiceProvider(AccountServiceType serviceType, string imapHost, int imapPort, string smtpHost, int smtpPort)
        {
            _serviceType = serviceType;
            _imapHost = imapHost;
            _imapPort = imapPort;
            _smtpHost = smtpHost;
            _smtpPort = smtpPort;
        }

        public IMessageServiceProvider MailAddress(string mailAddress)
        {
            _mailAddress = mailAddress;
            return this;
        }

        public IMessageServiceProvider Password(string password)
        {
            _password = password;
            return this;
        }

        /// <summary>
        /// An OAuth2 account keeps its refresh token where a password account keeps the password.
        /// </summary>
        public IMessageServiceProvider RefreshToken(string refreshToken)
        {
            _password = refreshToken;
            return this;
        }

        public IMessageServiceProvider AuthenticationType(AccountAuthenticationType authenticationType)
        {
            _authenticationType = authenticationType;
            return this;
        }

        public IMessageServiceProvider OAuth2ServiceType(string serviceType)
        {
            _oAuth2ServiceType = serviceType;
            return this;
        }

        public IAccount CreateAccount()
        {
            return new AccountBuilder()
                .ProtocolType(ProtocolType.IMAP_SMTP)
                .ServiceType(_serviceType)
                .AccountName(_mailAddress)
                .MailAddress(_mailAddress)
                .ReceiveServerAddress(_imapHost)
                .ReceivePort(_imapPort)
                .ReceiveSecurity(AccountSecureSocketOptions.SslOnConnect)
                .ReceiveAuthentication(_authenticationType)
                .ReceiveOAuth2ServiceType(_oAuth2ServiceType)
                .ReceiveUserName(_mailAddress)
                .ReceivePassword(_password)
                .SendServerAddress(_smtpHost)
                .SendPort(_smtpPort)
                .SendSecurity(AccountSecureSocketOptions.SslOnConnect)
                .SendAuthentication(_authenticationType)
                .SendOAuth2ServiceType(_oAuth2ServiceType)
                .SendUserName(_mailAddress)
                .SendPassword(_password)
                .Build();
        }
    }
}
