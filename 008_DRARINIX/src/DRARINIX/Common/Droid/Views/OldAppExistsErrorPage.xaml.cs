/*
 * Declares a Xamarin.Forms content page whose empty constructor sets no content or bindings.
 */
using Prism;
using Prism.Ioc;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace DRARINIX.Common.Droid.Views
{
    public partial class OldAppExistsErrorPage : ContentPage
    {
        public OldAppExistsErrorPage()
        {
        }
    }
}
