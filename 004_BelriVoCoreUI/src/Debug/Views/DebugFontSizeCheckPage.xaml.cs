/*
 * Xamarin.Forms content page whose layout comes from its XAML, loaded on construction.
 */
namespace BelriVo.Core.UI.Debug.Views {
    using Xamarin.Forms;
    
    
    public partial class DebugFontSizeCheckPage : global::Xamarin.Forms.ContentPage {
        
        public DebugFontSizeCheckPage() {
            this.InitializeComponent();
        }
    }
}
