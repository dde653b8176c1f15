/*
 * Read-only view of a sync operation: type, tags, string arguments, account id and id.
 */
using System;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public interface ISyncOperation
    {
        SyncType Type { get; }
        MessageTag[] Tags { get; }
        string[] Args { get; }
        int AccountId { get; }
        long Id { get; }
    }
}
