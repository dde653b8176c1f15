/*
 * Maps folder settings rows to templates by their runtime type. Simple, distribution and header
 * items each get their own template, checked in that order; any other item, including null, gets
 * null.
 */
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;

namespace BelriVo.Core.UI.DataTemplateSelector
{
    public class MailFolderPageDataTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate SimpleItemTemplate { get; set; }
        public DataTemplate RedistributionItemTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if(item is FolderSettingsSimpleItem){
                return SimpleItemTemplate;
            }else if(item is FolderSettingsDistributionItem){
                return RedistributionItemTemplate;
            }else if(item is FolderSettingsHeaderItem){
                return HeaderTemplate;
            }
            return null;
        }
    }
}
