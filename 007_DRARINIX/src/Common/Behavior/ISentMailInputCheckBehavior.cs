/*
 * Sets the MImap limits for checking outgoing mail. The behavior class reports its protocol type,
 * and each Get...Checker method returns a new instance of one of the small subclasses below. The
 * base checker classes hold the checking logic. Each subclass only overrides the single limit that
 * applies to it: address count 30, address size 64, subject 512, body 256000, attachment count 25,
 * attachment size 2097152 and attachment name 128. Every call builds a new checker, so checks
 * share no state.
 */
using BelriVo.Core.Protocol;
using BelriVo.Core.Common.Behavior;

namespace DRARINIX.Common.Behavior
{
    /// <summary>
    /// for mail size
    /// </summary>
    public class DrarinixMImapSentMailInputCheckBehavior : AbstractSentMailInputCheckBehavior
    {
        /// <summary>
        /// プロトコルタイプ
        /// </summary>
        public override ProtocolType ProtocolType => ProtocolType.MImap;

        public override IInputChecker GetAddressCountChecker()
        {
            return new DrarinixMImapAddressCountChecker();
        }

        public override IInputChecker GetAddressSizeChecker()
        {
            return new DrarinixMImapAddressSizeChecker();
        }

        public override IInputChecker GetSubjectSizeChecker()
        {
            return new DrarinixMImapSubjectSizeChecker();
        }

        public override IInputChecker GetBodySizeChecker()
        {
            return new DrarinixMImapBodySizeChecker();
        }

        public override IInputChecker GetAttachmentCountChecker()
        {
            return new DrarinixMImapAttachmentCountChecker();
        }

        public override IInputChecker GetAttachmentSizeChecker()
        {
            // Returns the class spelled DrarinixMimapAttachmentSizeChecker, with a lower-case
            // "imap", unlike its sibling classes.
            return new DrarinixMimapAttachmentSizeChecker();
        }

        public override IInputChecker GetAttachmentNameSizeChecker()
        {
            return new DrarinixMImapAttachmentNameSizeChecker();
        }
    }

    public class DrarinixMImapAddressCountChecker : AddressCountChecker
    {
        /// <summary>
        /// to + cc + bccの合計数最大数
        /// </summary>
        protected override int MaxCount { get; } = 30;
    }

    public class DrarinixMImapAddressSizeChecker : AddressSizeChecker
    {
        /// <summary>
        /// アドレスサイズの制限(byte)
        /// </summary>
        protected override int MaxSize { get; } = 64;
    }

    public class DrarinixMImapSubjectSizeChecker : SubjectSizeChecker
    {
        /// <summary>
        /// 件名のサイズの制限(byte)
        /// </summary>
        protected override int MaxSize { get; } = 512;
    }

    /// <summary>
    /// The 256000 bytes is a decimal figure, not a multiple of 1024.
    /// </summary>
    public class DrarinixMImapBodySizeChecker : BodySizeChecker
    {
        /// <summary>
        /// 本文のサイズの制限(byte)
        /// </summary>
        protected override int MaxSize { get; } = 256000;
    }

    public class DrarinixMImapAttachmentCountChecker : AttachmentCountChecker
    {
        /// <summary>
        /// 添付ファイル数の最大数
        /// </summary>
        protected override int MaxCount { get; } = 25;
    }

    /// <summary>
    /// The 2097152 bytes equals 2 × 1024 × 1024.
    /// </summary>
    public class DrarinixMimapAttachmentSizeChecker : AttachmentSizeChecker
    {
        /// <summary>
        /// 個別添付ファイルの最大Size
        /// </summary>
        protected override int MaxSize { get; } = 2097152;
    }

    public class DrarinixMImapAttachmentNameSizeChecker : AttachmentNameSizeChecker
    {
        /// <summary>
        /// 添付ファイル名のサイズ制限(byte)
        /// </summary>
        protected override int MaxSize { get; } = 128;
    }
}
