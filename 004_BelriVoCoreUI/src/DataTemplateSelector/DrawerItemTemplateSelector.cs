/*
 * Picks the drawer item template. A DrawerItem goes to GetItemTemplate, which subclasses may
 * override and which returns DefaultItemTemplate by default. Anything else, null included, gets
 * BlankTemplate. BelriVoDrawerItemTemplateSelector is the concrete form and changes nothing.
 */
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;
namespace BelriVo.Core.UI.DataTemplateSelector
{
    public abstract class DrawerItemTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        public DataTemplate DefaultItemTemplate { get; set; }  //標準アイテムテンプレート
        public DataTemplate BlankTemplate { get; set; }  //Blank用テンプレート

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is DrawerItem ? GetItemTemplate(item as DrawerItem) : BlankTemplate;
        }


        protected virtual DataTemplate GetItemTemplate(DrawerItem item)
        {
            return DefaultItemTemplate;
        }
    }

    public class BelriVoDrawerItemTemplateSelector : DrawerItemTemplateSelector
    {
    }
}
