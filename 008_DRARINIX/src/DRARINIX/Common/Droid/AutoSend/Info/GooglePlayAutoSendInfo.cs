/*
 * Supplies the action and extra key strings for the variant that CreateFromAction returns when the
 * action equals this class's Action. Some properties are expression-bodied and others are
 * initialized once, but each returns a fixed string.
 */
namespace DRARINIX.Common.Droid.AutoSend.Info
{
    public class GooglePlayAutoSendInfo : AutoSendInfo
    {
        protected internal override string Action =>
            "com.drarinix.android.aumail.ACTION_AUTO_SEND";

        protected override string ExtraSendResult =>
            "com.drarinix.android.aumail.EXTRA_SEND_RESULT";
        
        protected internal override string ActionAutoSendResult => "com.drarinix.android.aumail.ACTION_AUTO_SEND_RESULT";

        protected override string ExtraSentMsgId =>
            "com.drarinix.android.aumail.EXTRA_SENT_MSGID";

        protected override  string ExtraSendType { get; } =
            "com.drarinix.android.aumail.EXTRA_SEND_TYPE";

        protected override string ExtraSendNumber { get; } =
            "com.drarinix.android.aumail.EXTRA_SEND_NUMBER";

        protected override string ExtraMimeType { get; } =
            "com.drarinix.android.aumail.EXTRA_MIME_TYPE";

        protected override string ExtraAccountId { get; } =
            "com.drarinix.android.aumail.EXTRA_ACCOUNTID";

        protected override string ExtraRetryCount { get; } =
            "com.drarinix.android.aumail.EXTRA_RETRY_COUNT";

        /// <summary>
        /// Unlike AuMarketAutoSendInfo and DummyAutoSendInfo, this variant turns signature checking
        /// on.
        /// </summary>
        public override bool ShouldCheckSignature => true;
    }
}
