namespace DRARINIX.CustomViews
{
    /// <summary>
    /// The web view of the address portability setting pages: a WebSettingView of its own type.
    /// </summary>
    public class DrarinixAddressPortabilityWebSettingView : WebSettingView
    {
    }
}
