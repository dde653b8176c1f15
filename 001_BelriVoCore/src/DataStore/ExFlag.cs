/*
 * Bit flags for a message's draft, reply and forward states; they can be combined.
 */
using System;
namespace BelriVo.Core.DataStore
{
    [Flags]
    public enum ExFlag
    {
        DRAFT = 0x1,
        ON_REPLY = 0x2,
        ON_FORWARD = 0x4,
    }
}
