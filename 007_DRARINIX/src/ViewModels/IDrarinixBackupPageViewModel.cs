namespace DRARINIX.ViewModels
{
    /// <summary>
    /// The view model of the DrarinixBackupPage, as the container registers it.
    /// </summary>
    public interface IDrarinixBackupPageViewModel
    {
    }
}
