namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// The progress of a backup or restore (0 to 100) and the step's text.
    /// </summary>
    public class BackupRestoreProgressEvent
    {
        public string Wording { get; set; }

        public int Progress { get; set; }
    }
}
