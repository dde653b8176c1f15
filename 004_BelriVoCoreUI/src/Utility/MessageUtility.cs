/*
 * Extension helpers that turn messages, addresses and attachments into display strings for the
 * mail list, the mail detail and the composer. Naming an address goes through one private lookup.
 * It prefers a name from the resolved contacts cache, then the address's own display name, then an
 * incorrect-address label, and callers fall back to the raw address. Dates come from the message's
 * Unix-epoch Date value, shown in local time with a resource format picked for each case. Forward
 * and copy-edit bodies are fetched from a composer holder and reduced from HTML to plain text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Unity;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Utility;

namespace BelriVo.Core.UI.Utility
{
    /// <summary>
    /// メールのUI部分に関わる機能を置く
    /// </summary>
    public static class MessageUtility
    {
        /// <summary>
        /// メールの表示名を取得
        /// </summary>
        /// <param name="message">対象のメール(受信したもの)</param>
        /// <param name="ownAddress">処理対象(アカウントなど)のメールアドレス(Fromに対象のメールアドレスが含まれていた場合は置き換わる)</param>
        /// <param name="isCallFromGroup">Fromアドレスを含める場合はtrue</param>
        /// <returns>メールアドレスかDisplayNameが入っている文字列。To,Cc,Bccからも取得するため一行しかない場合もある</returns>
        public static string GetMessageDisplayName(this IMessage message, string ownAddress = "", bool isCallFromGroup = false)
        {
            // Group and conversation messages, or a call made for a group, list every participant.
            // Any other message shows only its sender.
            if (isCallFromGroup ||
                message.MessageKind == MessageKind.v2Conversation ||
                message.MessageKind == MessageKind.Group)
            {
                // The sender is added only for group calls, and then only when it is not the own
                // address. Kind-based group messages never include From.
                var prefix = new List<string>();
                if (isCallFromGroup && message.From != null && message.From.FormattedAddress != ownAddress)
                {
                    prefix.Add(message.From.GetDisplayNameFromAddress());
                }

                // The own-address filter applies only when isCallFromGroup is true. For kind-based
                // groups, ownAddress is ignored and every recipient is kept.
                var toMember = from to in message.To
                               where !isCallFromGroup || to.FormattedAddress != ownAddress
                               select to.GetDisplayNameFromAddress() into name
                               orderby name
                               select name;

                var ccMember = from cc in message.Cc
                               where !isCallFromGroup || cc.FormattedAddress != ownAddress
                               select cc.GetDisplayNameFromAddress() into name
                               orderby name
                               select name;

                var bccMember = from bcc in message.Bcc
                                where !isCallFromGroup || bcc.FormattedAddress != ownAddress
                                select bcc.GetDisplayNameFromAddress() into name
                                orderby name
                                select name;

                // Each of To, Cc and Bcc is sorted by name on its own, then they are joined in the
                // order sender, To, Cc, Bcc. Distinct drops repeated names, so a person in both To
                // and Cc appears once.
                return string.Join(", ", prefix.Concat(toMember).Concat(ccMember).Concat(bccMember).Distinct());
            }
            else
            {
                // A null From still yields a string, because the lookup returns the
                // incorrect-address label for a null address.
                return message.From.GetDisplayNameFromAddress();
            }
        }

        /// <summary>
        /// メールの宛先を取得
        /// </summary>
        /// <param name="message">対象のメール(受信したもの)</param>
        /// <returns>メールアドレスかDisplayNameが入っている文字列。To,Cc,Bccからも取得するため一行しかない場合もある</returns>
        public static string GetMessageDisplayNameForDetailDestinations(this IMessage message)
        {
            // To, Cc and Bcc are merged unsorted and without removing duplicates, in that order,
            // after the destinations label.
            var toMember = from to in message.To.Concat(message.Cc).Concat(message.Bcc)
                           select to.GetDisplayNameFromAddress();

            return AppResources.DestinationsLabelText + string.Join(", ", toMember);
        }

        /// <summary>
        /// アドレスの表示名を取得(アドレスが入っている)
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static string GetDisplayNameFromAddress(this IAddress address)
        {
            // An empty name means there was no contact name and no display name but the address
            // text is present, so the raw address is shown.
            var name = GetDisplayName(address);

            if (string.IsNullOrEmpty(name))
            {
                return address.Address;
            }
            return name;
        }

        /// <summary>
        /// Gives "Name &lt;address&gt;" for the detail view. An empty name gives the bare address,
        /// and the incorrect-address label is returned alone instead of being wrapped.
        /// </summary>
        public static string GetDisplayNameForMailDetail(this IAddress address)
        {
            string name = GetDisplayName(address);
            if (string.IsNullOrEmpty(name))
            {
                return address.Address;
            }
            // Compared by value so that a null or empty-address entry is not rendered as "label
            // <>".
            if (AppResources.IncorrectMailAddress.Equals(name))
            {
                return name;
            }
            return new StringBuilder()
              .Append(name)
              .Append(" ")
              .Append("<")
              .Append(address.Address)
              .Append(">").ToString();
        }

        /// <summary>
        /// Lookup order: contacts cache name, then the address's DisplayName, then the
        /// incorrect-address label when the address text is empty. Otherwise "" tells callers to
        /// use the raw address.
        /// </summary>
        private static string GetDisplayName(this IAddress address)
        {
            if (address == null) return AppResources.IncorrectMailAddress;

            // The contacts cache is resolved from the Unity container on every call, so it must be
            // registered before any name is displayed.
            var contact = DependencyManager.Instance.Container.Resolve<ContactsCache>().FindContactByMailAddress(address.Address);
            // A contact's name overrides the display name carried in the message header.
            if (!string.IsNullOrEmpty(contact?.DisplayName))
            {
                return contact.DisplayName;
            }

            if (!string.IsNullOrEmpty(address.DisplayName))
            {
                return address.DisplayName;
            }

            // At this point address is non-null, so this only fails when Address is null or empty.
            if (!address.checkMailAddress())
            {
                return AppResources.IncorrectMailAddress;
            }

            return "";
        }

        /// <summary>
        ///　メールアドレスのチェック
        /// </summary>
        public static bool checkMailAddress(this IAddress address)
        {
            // Only null or empty is rejected. The address format itself is not validated.
            if (address == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(address.Address))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// サブジェクトの表示用文字列を取得
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetDisplaySubject(this IMessage message)
        {
            // Null messages and empty subjects both show the no-subject resource text.
            if (message == null || string.IsNullOrEmpty(message.Subject))
            {
                return AppResources.MessageNoSubject;
            }

            return message.Subject;
        }

        /// <summary>
        /// 日付の表示用文字列を取得(メール一覧)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetDisplayDateForMailList(this IMessage message)
        {
            // A null message gives an empty date rather than throwing.
            if (message == null) return "";

            // Today shows the today format and earlier this year shows the this-year format.
            // Earlier years and future dates share the last-year format.
            switch (message.GetDateTypeFromMessage())
            {
                case DateType.TODAY:
                    return message.GetDisplayLocalDate(AppResources.MailListDisplayDateFormatOfToday);
                case DateType.THIS_YEAR:
                    return message.GetDisplayLocalDate(AppResources.MailListDisplayDateFormatOfThisYear);
                case DateType.LAST_YEAR:
                case DateType.FUTURE:
                default:
                    return message.GetDisplayLocalDate(AppResources.MailListDisplayDateFormatOfLastYear);
            }
        }

        /// <summary>
        /// 日付の表示用文字列を取得(メール詳細)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetDisplayDateForMailDetail(this IMessage message)
        {
            if (message == null) return "";

            return message.GetDisplayLocalDate(AppResources.MailDetailDisplayDateFormat);

        }

        /// <summary>
        /// 文字列形式の日付における、日付の種類を取得
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private static DateType GetDateTypeFromMessage(this IMessage message)
        {
            // Date is taken as milliseconds after the Unix epoch and moved to local time before
            // comparing calendar days.
            var mailDateTime = DateTimeUtil.UNIX_EPOCH.AddMilliseconds(message.Date).ToLocalTime();

            if (mailDateTime.Date == DateTime.Now.Date)
            {
                return DateType.TODAY;
            }

            // A date later today is already caught as TODAY, so a later day of this year falls
            // through to FUTURE.
            if (mailDateTime.Year == DateTime.Now.Year && mailDateTime.Date < DateTime.Now.Date)
            {
                return DateType.THIS_YEAR;
            }

            // Only a year earlier than the current one counts as LAST_YEAR, whether that is one
            // year or many years back.
            if (mailDateTime.Year < DateTime.Now.Year)
            {
                return DateType.LAST_YEAR;
            }

            return DateType.FUTURE;
        }

        /// <summary>
        /// メール詳細用の日付を取得
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetDisplayDateForMessageHeader(this IMessage message)
        {
            if (message == null) return "";

            // Uses the invariant culture, so the header date keeps the same month and day names
            // under every UI language. The list and detail dates use the current culture.
            return DateTimeUtil.ConvertUnixTimeToDateTimeOffset(message.Date, TimeZoneInfo.Local).ToString(AppResources.MessageHeaderDisplayDateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ローカル時間における日付の表記を取得
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetDisplayLocalDate(this IMessage message, string format)
        {
            // The format string comes from the caller, and the current culture applies. The
            // message must not be null here.
            return DateTimeUtil.ConvertUnixTimeToDateTimeOffset(message.Date, TimeZoneInfo.Local).ToString(format);
        }

        /// <summary>
        /// メール本文のMIMEタイプを取得する
        /// </summary>
        /// <param name="message"></param>
        public static string GetBodyMimeType(this IMessage message)
        {
            return message.ContentType.GetBodyMimeType();
        }

        public static string GetBodyMimeType(this ContentType contentType)
        {
            // Only TEXT_PLAIN maps to text/plain. HTML, OTHER and any unlisted value are treated
            // as text/html.
            switch (contentType)
            {
                case ContentType.TEXT_PLAIN:
                    return "text/plain";
                case ContentType.TEXT_HTML:
                case ContentType.OTHER:
                    return "text/html";
                default:
                    return "text/html";
            }
        }

        public static string FromCharsetToString(this Charset charset)
        {
            // Any charset without its own case, including SHIFT_JIS, is named Shift_JIS.
            switch (charset)
            {
                case Charset.ISO_2022_JP:
                    return "ISO-2022-JP";
                case Charset.UTF_8:
                    return "UTF-8";
                case Charset.EUC_JP:
                    return "EUC-JP";
                case Charset.ASCII:
                    return "ASCII";
                case Charset.SHIFT_JIS:
                default:
                    return "Shift_JIS";
            }
        }

        /// <summary>
        /// 添付ファイル画面の表示形式
        /// </summary>
        public static string GetDisplayAttachment(this IAttachment attachment)
        {
            var fileName = AttachmentFileExtension.GetFileNameForShare(attachment);
            // Received attachments use Size and unsent ones use SourceSize. The value is divided
            // by 1024 and rounded up: 1500 bytes gives 2KB, 1024 gives 1KB and 0 gives 0KB.
            int kb = (int)Math.Ceiling((attachment.IsReceived ? attachment.Size : attachment.SourceSize) / 1024.0);
            return string.Format("{0}({1}KB)", fileName, kb);
        }

        /// <summary>
        /// メールステータスのアイコンパス取得
        /// </summary>
        public static string GetMessageStatusIcon(this IMessage message)
        {
            //REPLY
            if (message.Status.HasFlag(MessageStatus.REPLY) ||
                message.Status.HasFlag(MessageStatus.REPLY))
            {
                // Returned when the status carries the REPLY flag, and null otherwise.
                return "ic_status_reply";
            }

            return null;
        }

        /// <summary>
        /// 添付ファイルのアイコンパス取得
        /// </summary>
        public static string GetAttachmentIcon(this IMessage message)
        {
            // Only attachments of type NORMAL count, so messages with other attachment types get
            // no icon path.
            if (message.Attachment.Any(attachment => attachment.Type == AttachmentType.NORMAL))
            {
                return "ic_status_attachment";
            }

            return null;
        }

        /// <summary>
        /// メールヘッダーの文字列を取得する
        /// </summary>
        public static string GetMessageHeaderText(this IMessage message)
        {
            // Builds the quoted header block placed above a forwarded body, one labelled line per
            // field.
            var stringBuilder = new StringBuilder();

            // 各情報を整形して返す
            stringBuilder.AppendLine(AppResources.MessageHeaderSepatarorText);

            if (message.From != null)
            {
                _ = stringBuilder.Append(AppResources.MessageHeaderFromLabel).AppendLine(message.From.GetAddressForMessageHeader());
            }

            // The date line is always written, while From, To, Cc and Bcc lines appear only when
            // present and non-empty.
            _ = stringBuilder.Append(AppResources.MessageHeaderDateLabel).AppendLine(message.GetDisplayDateForMessageHeader());

            if (message.To != null && message.To.Any())
            {
                _ = stringBuilder.Append(AppResources.MessageHeaderToLabel).AppendLine(message.To.GetAddressesForMessageHeader());
            }
            if (message.Cc != null && message.Cc.Any())
            {
                _ = stringBuilder.Append(AppResources.MessageHeaderCcLabel).AppendLine(message.Cc.GetAddressesForMessageHeader());
            }
            if (message.Bcc != null && message.Bcc.Any())
            {
                _ = stringBuilder.Append(AppResources.MessageHeaderBccLabel).AppendLine(message.Bcc.GetAddressesForMessageHeader());
            }

            // A null subject still gives a Subject line, with an empty value.
            _ = stringBuilder.Append(AppResources.MessageHeaderSubjectLabel).AppendLine(message.Subject ?? "");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// メールの本文と添付ファイルがすべて受信済みで、保存可能かどうかを判定する。
        /// </summary>
        public static bool CanSaveMessage(this IMessage message)
        {
            var bodyReceived = message.IsBodyReceived;
            // With no attachments All is true, so only the body state decides the result.
            var attachmentReceived = message.Attachment.All(attachment => attachment.IsReceived == true);

            return bodyReceived && attachmentReceived;
        }

        /// <summary>
        /// アドレス一覧を表示用文字列にして取得
        /// </summary>
        /// <param name="addresses"></param>
        /// <returns></returns>
        public static string GetAddressesForMessageHeader(this IEnumerable<IAddress> addresses)
        {
            // Each address is formatted by GetAddressForMessageHeader and joined with the resource
            // separator. An address without text contributes an empty item.
            var addressFormattedStrings = addresses.Select(arg => arg.GetAddressForMessageHeader());

            return string.Join(AppResources.MessageHeaderAdressSeparator, addressFormattedStrings);
        }

        /// <summary>
        /// アドレスを表示用文字列にして取得
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static string GetAddressForMessageHeader(this IAddress address)
        {
            // A display name is used only together with an address. A display name alone yields
            // "".
            if (!string.IsNullOrEmpty(address.DisplayName) && !string.IsNullOrEmpty(address.Address))
            {
                return string.Format(AppResources.MessageHeaderAdressFormatWithDisplayName, address.DisplayName, address.Address);
            }
            else if (!string.IsNullOrEmpty(address.Address))
            {
                return string.Format(AppResources.MessageHeaderAdressFormat, address.Address);
            }
            return "";
        }

        /// <summary>
        /// メールの本文を、テキスト形式の書式で取得する。
        /// </summary>
        public static async System.Threading.Tasks.Task<string> GetForwardMessageBody(this IComposerMessageHolder messageHolder)
        {
            // The body stays null when it has not been received yet, and only the header is then
            // quoted.
            string body = null;

            if (messageHolder.CachedMessage.IsBodyReceived)
            {
                body = await messageHolder.GetBodyAsync();
                // HTML bodies are stripped first and then converted to plain text by the resolved
                // IHtmlUtil. Empty bodies skip the conversion.
                if (ContentType.TEXT_HTML == messageHolder.CachedMessage.ContentType &&
                    !string.IsNullOrEmpty(body))
                {
                    var strippedBody = MessageBodyUtility.StripHtmlBody(body);
                    body = DependencyManager.Instance.Container.Resolve<IHtmlUtil>().ConvertHtmlToPlainText(strippedBody);
                }
            }

            // Two blank lines are left for the user's text above the header. A null body
            // concatenates as empty.
            body = System.Environment.NewLine + System.Environment.NewLine +
                   GetMessageHeaderText(messageHolder.CachedMessage) +
                   System.Environment.NewLine +
                   body;

            return body;
        }

        /// <summary>
        /// メールの本文を、テキスト形式の書式で取得する。
        /// </summary>
        public static async System.Threading.Tasks.Task<string> GetCopyEditMessageBody(this IComposerMessageHolder messageHolder)
        {
            // Same body retrieval as the forward case, but without the header block.
            string body = null;

            if (messageHolder.CachedMessage.IsBodyReceived)
            {
                body = await messageHolder.GetBodyAsync();
                if (ContentType.TEXT_HTML == messageHolder.CachedMessage.ContentType &&
                    !string.IsNullOrEmpty(body))
                {
                    var strippedBody = MessageBodyUtility.StripHtmlBody(body);
                    body = DependencyManager.Instance.Container.Resolve<IHtmlUtil>().ConvertHtmlToPlainText(strippedBody);
                }
            }

            // Returns null when the body has not been received, so callers must handle a missing
            // body.
            return body;
        }

        /// <summary>
        /// メールの概要文を整形して返却する。
        /// </summary>
        /// <param name="bodyPreview"></param>
        /// <returns></returns>
        public static string FormatBodyPreview(string bodyPreview)
        {
            if (bodyPreview != null)
            {
                // Only the platform's newline sequence is turned into spaces, and then outer
                // whitespace is trimmed. A null preview is returned unchanged.
                return bodyPreview?.Replace(System.Environment.NewLine, " ").Trim();
            }
            return bodyPreview;
        }

        /// <summary>
        /// 署名をMessageに追加して取得
        /// </summary>
        /// <param name="message"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static string AppendSignature(string message, ISettings settings)
        {
            // Nothing is appended when signatures are off or the signature text is empty.
            if (!settings.IsUseSignature || string.IsNullOrEmpty(settings.SignatureText))
            {
                return message;
            }
            // The signature is separated by two "\n" characters, not by the platform newline.
            return message + "\n\n" + settings.SignatureText;
        }
    }
}
