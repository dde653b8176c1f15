/*
 * Response payloads from the provisioning service, one class per result shape, all sharing
 * ResultCode from ResponseBase. Every value, ports included, is a string, so any numeric parsing
 * is left to the caller.
 */
namespace DRARINIX.ImapProvisioning.Models
{
    public class ResponseBase
    {
        /// <summary>
        /// Kept as text; ResponseCodeHelper.FromJsonCode accepts such a string and maps anything
        /// that is not three digits of a defined code to Other.
        /// </summary>
        public string ResultCode { get; set; }
    }

    /// <summary>
    /// Read with snake_case keys, e.g. mail_addr, imap_address, smtp_port.
    /// </summary>
    public class SettingResponse : ResponseBase
    {
        // M!メールアドレス
        public string MailAddr { get; set; }

        // ユーザーを識別するための携帯電話番号
        public string TelNo { get; set; }

        // IMAP4アカウント
        public string ImapId { get; set; }

        // IMAP4パスワード
        public string ImapPassword { get; set; }

        // IMAP4サーバー
        public string ImapAddress { get; set; }

        // IMAP4ポート番号
        public string ImapPort { get; set; }

        // SMTPアカウント
        public string SmtpId { get; set; }

        // SMTPパスワード
        public string SmtpPassword { get; set; }

        // SMTPサーバー
        public string SmtpAddress { get; set; }

        // SMTPポート番号
        public string SmtpPort { get; set; }
    }

    public class CheckResponse : ResponseBase
    {
        // ユーザーを識別するための携帯電話番号
        public string TelNo { get; set; }
    }

    public class AuIdAuthResponse : ResponseBase
    {
        // M!メールアドレス
        public string MailAddr { get; set; }

        // ユーザーを識別するための携帯電話番号
        public string TelNo { get; set; }
    }

    /// <summary>
    /// Inherits every SettingResponse member, so one object holds the unprefixed settings and their
    /// Combi-prefixed counterparts side by side.
    /// </summary>
    public class CombiSetResponse : SettingResponse
    {
        // 連携先UIDのM!メールアドレス
        public string CombiMailAddr { get; set; }

        // 連携対象を識別するための携帯電話番号
        public string CombiTelNo { get; set; }

        // IMAP4アカウント
        public string CombiImapId { get; set; }

        // IMAP4パスワード
        public string CombiImapPassword { get; set; }

        // IMAP4サーバー
        public string CombiImapAddress { get; set; }

        // IMAP4ポート番号
        public string CombiImapPort { get; set; }

        // SMTPアカウント
        public string CombiSmtpId { get; set; }

        // SMTPパスワード
        public string CombiSmtpPassword { get; set; }

        // SMTPサーバー
        public string CombiSmtpAddress { get; set; }

        // SMTPポート番号
        public string CombiSmtpPort { get; set; }
    }

    public class CombiUnsetResponse : ResponseBase
    {
        // 連携先UIDの携帯電話番号
        public string CombiTelNo { get; set; }
    }
}
