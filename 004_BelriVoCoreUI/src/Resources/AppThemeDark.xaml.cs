/*
 * Code-behind for a Xamarin.Forms resource dictionary whose constructor loads its XAML-declared
 * resources.
 */
namespace BelriVo.Core.UI.Resources {
    
    
    public partial class AppThemeDark : global::Xamarin.Forms.ResourceDictionary {
        
        public AppThemeDark() {
            // Without this call the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
