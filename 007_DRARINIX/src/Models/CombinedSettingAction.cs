/*
 * Continue 0, SwitchLine 1, LoginWithOtherId 2, Cancel 3; None is -1 and NotYourMail equals
 * Continue.
 */
namespace DRARINIX.Models
{
    public enum CombinedSettingAction
    {
        Continue,
        SwitchLine,
        LoginWithOtherId, Cancel, None = -1, NotYourMail = Continue,
    }
}
