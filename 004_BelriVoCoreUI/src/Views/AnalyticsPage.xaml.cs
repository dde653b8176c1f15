/*
 * Xamarin.Forms page whose constructor only loads its XAML-defined layout.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriVo.Core.UI.CustomViews;

namespace BelriVo.Core.UI.Views
{
    public partial class AnalyticsPage : ContentPage
    {
        public AnalyticsPage()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
