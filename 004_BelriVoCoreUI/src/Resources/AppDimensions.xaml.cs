/*
 * Resource dictionary that fills itself from its XAML markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Resources
{
    public partial class AppDimensions : ResourceDictionary
    {
        public AppDimensions()
        {
            InitializeComponent();
        }
    }
}
