/*
 * Describes setting or clearing flags on the tagged messages in a folder. Args hold the folder id,
 * the folder name, the flags as an int, and the boolean value.
 */
using System;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class SetFlagOperation : BaseOperation
    {
        public long  FolderId    { get { long xx; if (long.TryParse(Args[0], out xx)) return xx; throw new ArgumentException(); } }

        public string FolderName { get { return Args[1]; } }

        public Flags Flags     { get { int flags;  if (int.TryParse(Args[2], out flags))  return (Flags)flags; throw new ArgumentException();  } }

        public bool  Value           { get { bool  value;  if (bool.TryParse(Args[3], out value))    return value;    throw new ArgumentException();  } }

        public SetFlagOperation(int accountId, MessageTag[] msgs, FolderTag folder, Flags flags, bool value) : base(accountId, SyncType.SetFlag, msgs)
        {
            // The flags pass through FlagsUtil, so a value outside 0 to 127 throws before any Args
            // exist; the bool is written as True or False, which bool.TryParse reads back.
            Args     = new string[] { $"{folder.FolderId}", folder.FolderName, $"{FlagsUtil.FromFlags(flags)}", $"{value}" };
        }

        public SetFlagOperation(int accountId, long id, MessageTag[] msgs, string[] args) : base(accountId, id, SyncType.SetFlag, msgs, args)
        {
        }
    }
}
