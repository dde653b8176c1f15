/*
 * Code-behind for a XAML resource dictionary of styles, whose entries are loaded by
 * InitializeComponent during construction.
 */
using System.Resources;
using BelriVo.Core.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DRARINIX.Resources
{
    public partial class DrarinixStyles : ResourceDictionary
    {
        public DrarinixStyles()
        {   
            InitializeComponent();
        }
    }
}
