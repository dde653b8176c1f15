namespace DRARINIX.Views
{
    /// <summary>
    /// The core's filter condition page; by its own type name Prism wires it to
    /// DrarinixMailFilterConditionSettingPageViewModel.
    /// </summary>
    public class DrarinixMailFilterConditionSettingPage : BelriVo.Core.UI.Views.MailFilterConditionSettingPage
    {
    }
}
