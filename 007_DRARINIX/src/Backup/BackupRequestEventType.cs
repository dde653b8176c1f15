/*
 * Event values carried by the backup request subject: a cancel request or an initial state.
 */
namespace DRARINIX.Backup
{
    public enum BackupRequestEventType
    {
        Cancel,
        Init,
    }
}
