/*
 * Debug page that builds its XAML layout and passes appear and disappear notifications, with
 * itself as argument, to its view model.
 */
using BelriVo.Core.UI.Views;
using DRARINIX.Debug.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Debug.Views {
    public partial class DebugSimInformationSettingPage : ContentPage, IPageChangedHandler {
        public DebugSimInformationSettingPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Both notifications are silently dropped when the binding context is unset or of another
        /// type.
        /// </summary>
        public void OnPageAppeared() => (BindingContext as DebugSimInformationSettingPageViewModel)?.OnPageAppeared(this);
        public void OnPageDisappeared() => (BindingContext as DebugSimInformationSettingPageViewModel)?.OnPageDisappeared(this);
    }
}
