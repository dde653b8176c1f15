using BelriVo.Core.Data;
using BelriVo.Core.Utility;
using Prism.Navigation;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MailListPage : ContentPage, IDestructible, INavigateUpHandler, IPageChangedHandler {
	}
}
