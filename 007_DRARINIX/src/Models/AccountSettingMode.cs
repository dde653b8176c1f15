/*
 * Auto is 0, so a default or unset mode reads as Auto.
 */
namespace DRARINIX.Models
{
    public enum AccountSettingMode
    {
        Auto,
        Mimap,
        ReProv
    }
}
