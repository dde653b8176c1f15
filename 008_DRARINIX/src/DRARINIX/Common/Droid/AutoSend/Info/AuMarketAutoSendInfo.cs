/*
 * Supplies one fixed set of action and extra key strings for AutoSendInfo. CreateFromAction
 * returns this variant when the incoming action equals its Action string. Helpers built from it
 * then read and write Intent, Bundle and Data entries under these names only.
 */
namespace DRARINIX.Common.Droid.AutoSend.Info
{
    public class AuMarketAutoSendInfo : AutoSendInfo
    {
        protected internal override string Action { get; } =
            "com.drarinix.android.auemail.ACTION_AUTO_SEND";

        protected override string ExtraSendResult { get; } =
            "com.drarinix.android.auemail.EXTRA_SEND_RESULT";

        protected internal override string ActionAutoSendResult { get; } = "com.drarinix.android.auemail.ACTION_AUTO_SEND_RESULT";

        protected override string ExtraSentMsgId { get; } =
            "com.drarinix.android.auemail.EXTRA_SENT_MSGID";

        protected override string ExtraSendType { get; } =
            "com.drarinix.android.auemail.EXTRA_SEND_TYPE";

        protected override string ExtraSendNumber { get; } =
            "com.drarinix.android.auemail.EXTRA_SEND_NUMBER";

        protected override string ExtraMimeType { get; } =
            "com.drarinix.android.auemail.EXTRA_MIME_TYPE";

        protected override string ExtraAccountId { get; } =
            "com.drarinix.android.auemail.EXTRA_ACCOUNTID";

        protected override string ExtraRetryCount { get; } =
            "com.drarinix.android.auemail.EXTRA_RETRY_COUNT";

        /// <summary>
        /// Signature checking is off for this variant, while GooglePlayAutoSendInfo turns it on.
        /// </summary>
        public override bool ShouldCheckSignature => false;
    }
}
