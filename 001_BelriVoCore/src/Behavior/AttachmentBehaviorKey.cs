/*
 * Value key pairing a message id with an attachment index, so that two instances holding the same
 * pair compare equal and hash alike, as dictionary and set keys require.
 */
using System;

namespace BelriVo.Core.Behavior
{
    class AttachmentBehaviorKey : IEquatable<AttachmentBehaviorKey>
    {
        public long MessageId { get; }
        public int AttachmentIndex { get; }

        public AttachmentBehaviorKey(long messageId, int attachmentIndex)
        {
            MessageId = messageId;
            AttachmentIndex = attachmentIndex;
        }

        public override int GetHashCode()
        {
            // Mixes both parts into one hash, e.g. message 2 and index 1 give 63; the cast keeps
            // only the low 32 bits.
            return (int)(MessageId * 31L + AttachmentIndex);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AttachmentBehaviorKey);
        }

        public bool Equals(AttachmentBehaviorKey obj)
        {
            // Returns false for null, and so for any non-key object passed through the object
            // overload.
            return obj != null && obj.MessageId == MessageId && obj.AttachmentIndex == AttachmentIndex;
        }
    }
}
