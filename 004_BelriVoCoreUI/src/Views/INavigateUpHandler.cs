/*
 * Declares a handler for the navigate-up button that returns a bool result.
 */
namespace BelriVo.Core.UI.Views
{
    public interface INavigateUpHandler
    {
        bool OnNavigateUpButtonPressed();
    }
}
