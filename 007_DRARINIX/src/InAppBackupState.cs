/*
 * In-app backup state: None when idle or Executing while running.
 */
namespace DRARINIX
{
    public enum InAppBackupState
    {
        None,
        Executing,
    }
}
