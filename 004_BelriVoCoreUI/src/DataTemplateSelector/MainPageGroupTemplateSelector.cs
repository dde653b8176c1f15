/*
 * MainPageGroup items whose GroupLevel value is Child get ChildHeaderTemplate. Every other item,
 * including non-group items and null, gets ParentHeaderTemplate.
 */
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;

namespace BelriVo.Core.UI.DataTemplateSelector
{
    public class MainPageGroupTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        public DataTemplate ParentHeaderTemplate { get; set; }
        public DataTemplate ChildHeaderTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if(item is MainPageGroup group && group.GroupLevel.Value == MainPageGroupLevel.Child){
                return ChildHeaderTemplate;
            }
            return ParentHeaderTemplate;
        }
    }
}
