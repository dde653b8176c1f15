/*
 * Converts between SyncType and its int code. Both directions accept only 0 through 6 and throw
 * ArgumentException otherwise. The serializer uses this for its type token.
 */
using System;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public static class SyncTypeUtil
    {
        public static SyncType ToSyncType(int type)
        {
            if (type < 0 || type > 6)
            {
                throw new ArgumentException();
            }
            return (SyncType)type;
        }

        public static int FromSyncType(SyncType type)
        {
            var res = (int)type;
            if (res < 0 || res > 6)
            {
                throw new ArgumentException();
            }
            return res;
        }
    }
}
