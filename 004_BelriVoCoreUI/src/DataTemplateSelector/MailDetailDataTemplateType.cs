namespace BelriVo.Core.UI.DataTemplateSelector
{
    /// <summary>
    /// Which template a row of the mail detail list is drawn with.
    /// </summary>
    public enum MailDetailDataTemplateType
    {
        NONE = 0,
        ATTACHMENT,
    }
}
