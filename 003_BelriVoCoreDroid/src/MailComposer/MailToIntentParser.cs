/*
 * Turns an incoming VIEW, SENDTO, SEND or SEND_MULTIPLE intent into MailToIntentData holding
 * subject, body, recipients, MIME type and attachments. Parse reads both the mailto URI in the
 * intent data and the intent extras, and orders the two steps so that the later step's subject and
 * body win. It then feeds the To, Cc and Bcc extras into the same data after any mailto addresses.
 * Whether file-scheme attachments are kept depends on the injected IApplicationConfiguration; the
 * parameterless constructor takes it from the dependency container.
 */
using Android.Content;
using Android.Net;
using BelriVo.Core.Common.Config;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace BelriVo.Core.Droid.MailComposer
{
    /// <summary>
    /// Androidのメールアプリに受け渡すMailtoスキーマ(MailTo URI scheme)解析クラス
    /// </summary>
    public class MailToIntentParser
    {
        /// <summary>
        /// Read only in ParseBodies, to decide whether file-scheme attachment URIs are accepted.
        /// </summary>
        private readonly IApplicationConfiguration _applicationConfiguration;

        [System.Security.SecuritySafeCritical]
        internal MailToIntentParser()
            : this(DependencyManager.Instance.Container.Resolve<IApplicationConfiguration>())
        {
        }

        [System.Security.SecuritySafeCritical]
        internal MailToIntentParser(IApplicationConfiguration applicationConfiguration)
        {
            _applicationConfiguration = applicationConfiguration;
        }

        public virtual MailToIntentData Parse(Intent intent)
        {
            // Any other action throws InvalidOperationException before any data is created.
            switch (intent.Action)
            {
                case Intent.ActionView:
                case Intent.ActionSendto:
                case Intent.ActionSend:
                case Intent.ActionSendMultiple:
                    break;
                default:
                    // サポート外のActionじゃ解析しようがないので例外
                    throw new System.InvalidOperationException();
            }

            var outData = new MailToIntentData();

            // Whichever step runs second overwrites subject and body when it finds them. Example:
            // a mailto with subject=A on an intent whose EXTRA_SUBJECT is B yields A for VIEW or
            // SENDTO, but B for SEND.
            if (intent.Action == Intent.ActionView || intent.Action == Intent.ActionSendto)
            {
                // mailtoスキームの場合、取扱優先順が低く設定される事が多い
                ParseBodies(intent, outData);
                ParseMailTo(intent.Data, outData);
            }
            else
            {
                ParseMailTo(intent.Data, outData);
                ParseBodies(intent, outData);
            }

            // mailtoスキームとBodies(EXTRA_TEXT等)を満たすよう、あて先を合わせてセットする
            AddAddresses(outData, intent);

            return outData;
        }

        /// <summary>
        /// intentのDataに含まれるmailtoスキームの解析と格納
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal virtual void ParseMailTo(Uri uri, MailToIntentData outData)
        {
            // A null URI or a non-mailto scheme leaves outData untouched; a SEND intent that
            // carries only extras takes this path.
            if (uri?.Scheme != "mailto")
            {
                return;
            }

            var parser = MailtoUri.Parse(uri.ToString());

            // 本文
            if (parser.Body != null)
            {
                outData.Body = parser.Body;
            }

            // 件名
            if (parser.Subject != null)
            {
                outData.Subject = parser.Subject;
            }

            // あて先
            AddAddresses(outData, parser.To, (data, addresses) => data.AddToAddress(addresses));
            // Cc
            AddAddresses(outData, parser.Cc, (data, addresses) => data.AddCcAddress(addresses));
            // bcc
            AddAddresses(outData, parser.Bcc, (data, addresses) => data.AddBccAddress(addresses));
        }

        /// <summary>
        /// intentのBodiesを解析し格納する(件名、本文)
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal virtual void ParseBodies(Intent intent, MailToIntentData outData)
        {
            // EXTRA_TEXTに本文が格納されている
            var extraText = intent.GetCharSequenceExtra(Intent.ExtraText);
            // A null extra leaves any body already set in place, and the same holds for the
            // subject below.
            if (extraText != null)
            {
                outData.Body = extraText;
            }

            // Subject
            var extraSubject = intent.GetStringExtra(Intent.ExtraSubject);
            if (extraSubject != null)
            {
                outData.Subject = extraSubject;
            }

            // attachment(添付ファイルのURIリスト)が設定されていればoutDataに格納
            // MIMEタイプもセットしておく
            outData.MimeType = intent.Type;
            // EXTRA_STREAM may hold a single Parcelable or a list of them; OfType drops any item
            // that is not a Uri.
            var uriList = intent.GetParcelableOrParcelableArrayListExtra(Intent.ExtraStream).OfType<Uri>();

            if (_applicationConfiguration.IsEnableFileScheme == true)
            {
                outData.AddAttachments(uriList);
            }
            else
            {
                outData.AddAttachments(uriList.Where(uri => false == "file".Equals(uri.Scheme)));
            }
        }

        /// <summary>
        /// Runs after both parse steps and passes each recipient extra to the same Add methods that
        /// the mailto step used.
        /// </summary>
        internal virtual void AddAddresses(MailToIntentData data, Intent intent)
        {
            // あて先
            AddAddresses(data, intent.GetStringOrStringArrayExtra(Intent.ExtraEmail), (intentData, addresses) => intentData.AddToAddress(addresses));
            // Cc
            AddAddresses(data, intent.GetStringOrStringArrayExtra(Intent.ExtraCc), (intentData, addresses) => intentData.AddCcAddress(addresses));
            // bCc
            AddAddresses(data, intent.GetStringOrStringArrayExtra(Intent.ExtraBcc), (intentData, addresses) => intentData.AddBccAddress(addresses));
        }

        /// <summary>
        /// Null and empty entries are dropped, but whitespace-only strings are kept because
        /// IsNullOrEmpty does not trim. The filter is lazy and runs only when the action enumerates
        /// it.
        /// </summary>
        internal virtual void AddAddresses(MailToIntentData data, IEnumerable<string> addresses, System.Action<MailToIntentData, IEnumerable<string>> action)
        {
            // 空白を除外
            action.Invoke(data, addresses.Where(addr => !string.IsNullOrEmpty(addr)));
        }
    }
}
