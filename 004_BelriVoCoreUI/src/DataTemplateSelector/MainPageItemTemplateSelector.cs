/*
 * A CreateFolderItem gets CreateFolderTemplate, and every other item, null included, gets
 * FolderTemplate.
 */
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;

namespace BelriVo.Core.UI.DataTemplateSelector
{
    public class MainPageItemTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        public DataTemplate FolderTemplate { get; set; }
        public DataTemplate CreateFolderTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is CreateFolderItem ? CreateFolderTemplate : FolderTemplate;
        }
    }
}
