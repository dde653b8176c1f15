/*
 * Fallback variant that CreateFromAction returns for unknown or null actions. Its action and every
 * key property are auto-properties left null, and ShouldCheckSignature is false.
 */
namespace DRARINIX.Common.Droid.AutoSend.Info
{
    /// <summary>
    /// 不正なActionへのアクセスに対し処理を行わないためのクラス
    /// </summary>
    internal class DummyAutoSendInfo : AutoSendInfo
    {
        protected internal override string Action { get; }

        protected internal override string ActionAutoSendResult { get; }

        protected override string ExtraSendResult { get; }

        protected override string ExtraSentMsgId { get; }

        protected override string ExtraSendType { get; }

        protected override string ExtraSendNumber { get; }

        protected override string ExtraMimeType { get; }

        protected override string ExtraAccountId { get; }

        protected override string ExtraRetryCount { get; }

        public override bool ShouldCheckSignature => false;
    }
}
