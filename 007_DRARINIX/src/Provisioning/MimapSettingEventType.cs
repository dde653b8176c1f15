/*
 * Finished is 0, so a default value reads as Finished.
 */
namespace DRARINIX.Provisioning
{
    public enum MimapSettingEventType
    {
        Finished, Canceled, NoUim, PermissionDenial
    }
}
