/*
 * Converts between integers and FolderTypeToMoveMessageTask values, accepting only the range 0 to
 * 11 that MoveMessageFolderType spans and throwing ArgumentException outside it. ToInt exposes the
 * reverse conversion as an extension method.
 */
using System;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Utilが使われているが、MOVE_MESSAGEだけ2つの方向性で使われているので、
    /// やむを得ずPCL内にこのEnumだけ複製を作った。
    /// </summary>
    public enum MoveMessageFolderType : int
    {
        NONE = 0,
        INBOX = 1,
        NOT_INBOX = 2,
        QUARANTINE = 3,
        DRAFT = 4,
        INBOX_DRAFT = 5,
        REQUESTED_DELIVERY_RECEIPT = 6,
        REQUESTED_READ_RECEIPT_DRAFT = 7,
        SENT = 8,
        FAILED = 9,
        USE_COPY_MESSAGE_MODE = 10,
        USE_READ_MAIL = 11,
    }

    public static class FolderTypeUtilToMoveMessageTask
    {
        internal static FolderTypeToMoveMessageTask ToFolderType(int value)
        {
            if (value < (int)MoveMessageFolderType.NONE ||
                value > (int)MoveMessageFolderType.USE_READ_MAIL)
            {
                throw new ArgumentException();
            }

            // The cast keeps the number as is, so 3 becomes whichever FolderTypeToMoveMessageTask
            // member is numbered 3.
            return (FolderTypeToMoveMessageTask)value;
        }

        internal static int FromFolderType(FolderTypeToMoveMessageTask value)
        {
            int tmp = (int)value;
            // The same bounds apply in this direction, so a value cast from 12 or from -1 throws
            // instead of being passed on.
            if (tmp < (int)MoveMessageFolderType.NONE ||
                tmp > (int)MoveMessageFolderType.USE_READ_MAIL)
            {
                throw new ArgumentException();
            }
            return tmp;
        }
    }

    public static class FolderTypeExtensionToMoveMessageTask
    {
        public static int ToInt(this FolderTypeToMoveMessageTask self)
        {
            return FolderTypeUtilToMoveMessageTask.FromFolderType(self);
        }
    }
}
