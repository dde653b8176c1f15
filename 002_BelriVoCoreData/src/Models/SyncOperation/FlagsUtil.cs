/*
 * Converts between Flags and its int form. Both directions accept only 0 through 127 and throw
 * ArgumentException for anything else, so values passed through here fit that range.
 */
using System;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public static class FlagsUtil
    {
        public static Flags ToFlags(int flags) 
        {
            if (flags < 0 || flags > 127)
            {
                throw new ArgumentException();
            }
            return (Flags)flags;
        }

        public static int FromFlags(Flags flags)
        {
            var res = (int)flags;
            if (res < 0 || res > 127)
            {
                throw new ArgumentException();
            }
            return res;
        }
    }
}
