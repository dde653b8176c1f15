/*
 * Broadcasts the outcome of an auto-send request back to its requester. The first NotifyResult
 * overload does the work: it fills an empty Intent through the AutoSendInfo helper with the result
 * action, the result code as an int and the sequence number, then sends it as a broadcast. The
 * other two overloads read the AutoSendInfo and the sequence number from an incoming Intent or
 * from WorkManager Data, then delegate to the first.
 */
using Android.Content;
using AndroidX.Work;
using DRARINIX.Common.Droid.AutoSend.Info;

namespace DRARINIX.Common.Droid.AutoSend
{
    /// <summary>
    /// メール送信要求される共通処理を実装するクラスです。
    /// </summary>
    public class AutoSendMsgMgr
    {
        private const string TAG = nameof(AutoSendMsgMgr);

        /// <summary>
        /// メール送信要求の「宛先追加」「件名追加」「本文追加」「添付ファイル」
        /// 固有キー情報を保管する名称
        /// </summary>
        public const string PREF_NAME_AUTO_SEND_MSG = nameof(AutoSendMsgMgr);

        /// <summary>
        /// メール送信要求の「宛先追加」「件名追加」「本文追加」「添付ファイル」
        /// 固有キー情報を保管するキー名(送信種別)
        /// </summary>
        public const string PREF_KEY_MAIL_SEND_TYPE = "mail_send_type_";

        /// <summary>
        /// メール送信要求の「宛先追加」「件名追加」「本文追加」「添付ファイル」
        /// 固有キー情報を保管するキー名(処理番号)
        /// </summary>
        public const string PREF_KEY_MAIL_SEQUENCE_NUMBER = "mail_sequence_number_";


        internal static void NotifyResult(Android.Content.Context context, AutoSendResult resultCode, string? sequenceNumber, AutoSendInfo autoSendInfo)
        {
            var intent = new Intent();
            var helper = autoSendInfo.MakeIntentHelper(intent);
            helper.Action = autoSendInfo.ActionAutoSendResult;
            helper.PutSendResult((int) resultCode);
            // A missing sequence number is sent as an empty string, so the broadcast always
            // carries the send-number extra.
            sequenceNumber ??= "";
            helper.PutSendNumber(sequenceNumber);
            context.SendBroadcast(intent);
        }

        /// <summary>
        /// Used when the request is still in its Intent form; the sequence number is read from that
        /// same Intent.
        /// </summary>
        internal static void NotifyResult(Android.Content.Context context, AutoSendResult resultCode, Intent intent)
        {
            var autoSendInfo = intent.CreateAutoSendInfo();
            string? sequenceNumber = autoSendInfo.MakeIntentHelper(intent).SendNumber;
            NotifyResult(context, resultCode, sequenceNumber, autoSendInfo);
        }
        
        /// <summary>
        /// Used inside workers, where the request has already been converted to WorkManager Data.
        /// </summary>
        internal static void NotifyResult(Android.Content.Context context, AutoSendResult resultCode, Data data)
        {
            var autoSendInfo = data.CreateAutoSendInfo();
            var sequenceNumber = autoSendInfo.MakeDataHelper(data).SendNumber;
            NotifyResult(context, resultCode, sequenceNumber, autoSendInfo);
        }
    }
}
