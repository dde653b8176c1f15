namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// The outcome of a backup or restore step, with the dialog to show and its text.
    /// </summary>
    public class BackupRestoreEvent
    {
        public BackupRestoreEventType Type { get; set; }

        public BackupRestoreEventDialogType DialogType { get; set; }

        public string Wording { get; set; }
    }
}
