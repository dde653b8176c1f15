namespace DRARINIX.Models
{
    public enum CombinedSettingAction
    {
        Continue,
        SwitchLine,
        LoginWithOtherId,
    }
}
