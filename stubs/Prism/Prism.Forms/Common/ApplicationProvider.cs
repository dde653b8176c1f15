// Stand-in for Prism (Prism.Forms, Prism.Common): not the real library; access to the Forms application's main page.
using Xamarin.Forms;

namespace Prism.Common
{
    public interface IApplicationProvider
    {
        Page MainPage { get; set; }
    }

    public class ApplicationProvider : IApplicationProvider
    {
        public Page MainPage
        {
            get => Application.Current.MainPage;
            set => Application.Current.MainPage = value;
        }
    }
}
