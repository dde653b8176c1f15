/*
 * A Xamarin.Forms navigation page subclass that adds no behaviour of its own.
 */
namespace DRARINIX.Views
{
    using Xamarin.Forms;

    public class NavigationPage : Xamarin.Forms.NavigationPage
    {
        public NavigationPage()
        {
        }
    }
}
