/*
 * Backup request state: None, or Queueing while a request waits.
 */
namespace DRARINIX
{
    public enum RequestBackupState
    {
        None,
        Queueing,
    }
}
