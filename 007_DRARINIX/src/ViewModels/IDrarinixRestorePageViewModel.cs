namespace DRARINIX.ViewModels
{
    /// <summary>
    /// The view model of the DrarinixRestorePage, as the container registers it.
    /// </summary>
    public interface IDrarinixRestorePageViewModel
    {
    }
}
