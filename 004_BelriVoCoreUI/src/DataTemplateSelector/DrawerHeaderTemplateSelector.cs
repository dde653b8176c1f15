/*
 * Picks the drawer header template. A DrawerItemGroup goes to GetHeaderTemplate, which subclasses
 * may override and which returns DefaultHeaderTemplate by default. Anything else, null included,
 * gets BlankTemplate. BelriVoDrawerHeaderTemplateSelector is the concrete form and changes
 * nothing.
 */
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;

namespace BelriVo.Core.UI.DataTemplateSelector
{
    public abstract class DrawerHeaderTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        public DataTemplate DefaultHeaderTemplate { get; set; } //標準アイテムテンプレート
        public DataTemplate BlankTemplate { get; set; } //Blank用テンプレート
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is DrawerItemGroup ? GetHeaderTemplate(item as DrawerItemGroup) : BlankTemplate;
        }


        protected virtual DataTemplate GetHeaderTemplate(DrawerItemGroup itemGroup)
        {
            return DefaultHeaderTemplate;
        }
    }

    public class BelriVoDrawerHeaderTemplateSelector : DrawerHeaderTemplateSelector
    {
    }
}
