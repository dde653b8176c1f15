/*
 * Constructs a compiled-XAML content page that also implements IPageChangedHandler; construction
 * itself just builds the view tree.
 */
using System.Linq;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Views;
using BelriVo.Core.Utility;
using DRARINIX.Debug.Converters;
using DRARINIX.Debug.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using InputKit = Plugin.InputKit.Shared.Controls;

namespace DRARINIX.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugSimInformationSettingPage : ContentPage, IPageChangedHandler
    {
        public DebugSimInformationSettingPage()
        {
            // Creates the XAML-declared controls, so named elements stay null until this runs; any
            // setup touching them must follow this call.
            InitializeComponent();
        }
    }
}
