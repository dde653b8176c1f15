/*
 * Code-behind for the dark-theme XAML resource dictionary, whose entries are loaded by
 * InitializeComponent during construction.
 */
using System.Resources;
using BelriVo.Core.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DRARINIX.Resources
{
    public partial class DrarinixThemeDark : ResourceDictionary
    {
        public DrarinixThemeDark()
        {   
            InitializeComponent();
        }
    }
}
