namespace DRARINIX.ViewModels
{
    /// <summary>
    /// The view model of the DrarinixSplashPage, as the container registers it.
    /// </summary>
    public interface IDrarinixSplashPageViewModel
    {
    }
}
