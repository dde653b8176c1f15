/*
 * Holds one backup/restore event: its type plus optional wording and elapsed time.
 */
using System;

namespace DRARINIX.InAppBackup
{
    public class InAppBackupRestoreEvent
    {
        public InAppBackupRestoreServiceEventType Type { get; set; }
        public string Wording { get; set; }
        public double ElapsedTime { get; set; }
    }
}
