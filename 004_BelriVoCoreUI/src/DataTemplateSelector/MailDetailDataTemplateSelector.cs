/*
 * Chooses AttachmentTemplate for MailDetailItem entries of type ATTACHMENT and null for every
 * other type. The item is cast directly, so it must be a non-null MailDetailItem.
 */
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;

namespace BelriVo.Core.UI.DataTemplateSelector
{
    public class MailDetailDataTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        public DataTemplate AttachmentTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            DataTemplate ret = null;

            switch (((MailDetailItem)item).DataTemplateType)
            {
                case MailDetailDataTemplateType.ATTACHMENT:
                    ret = AttachmentTemplate;
                    break;
            }
            return ret;
        }
    }
}
