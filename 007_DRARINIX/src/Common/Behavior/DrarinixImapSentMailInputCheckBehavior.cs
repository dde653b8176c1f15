/*
 * Sets the sent-mail input limits for ImapWebDav accounts. The behavior hands out two checkers
 * that reuse the base attachment and subject size checks and override only the maximum size.
 */
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Protocol;

namespace DRARINIX.Common.Behavior
{
    public class DrarinixImapSentMailInputCheckBehavior : AbstractSentMailInputCheckBehavior
    {
        public override ProtocolType ProtocolType => ProtocolType.ImapWebDav;

        public override IInputChecker GetAttachmentSizeChecker() => new DrarinixImapAttachmentSizeChecker();

        public override IInputChecker GetSubjectSizeChecker() => new DrarinixImapSubjectSizeChecker();
    }

    public class DrarinixImapAttachmentSizeChecker : AttachmentSizeChecker
    {
        /// <summary>
        /// Equals 2 × 1024 × 1024.
        /// </summary>
        protected override int MaxSize { get; } = 2097152;
    }

    public class DrarinixImapSubjectSizeChecker : SubjectSizeChecker
    {
        protected override int MaxSize { get; } = 512;
    }
}
