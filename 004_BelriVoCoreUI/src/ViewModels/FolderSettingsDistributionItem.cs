/*
 * Holds one folder distribution condition for display. The constructor turns the condition's field
 * type into a localized label and keeps the condition text as given, and both stay fixed
 * afterwards.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.ViewModels
{
    public class FolderSettingsDistributionItem : FolderSettingsItem
    {
        public string ConditionFieldType { get; }

        public string ConditionText { get; }

        public FolderSettingsDistributionItem(FolderSettingsItemType type, FieldType fieldType, string text)
            : base(type)
        {
            // Only Domain, Subject and MailAddress get a label; any other field type leaves
            // ConditionFieldType null.
            switch (fieldType)
            {
                case FieldType.Domain:
                    ConditionFieldType = AppResources.FolderDistributionDomainLabel;
                    break;
                case FieldType.Subject:
                    ConditionFieldType = AppResources.FolderDistributionSubjectLabel;
                    break;
                case FieldType.MailAddress:
                    ConditionFieldType = AppResources.FolderDistributionAddressLabel;
                    break;
            }

            ConditionText = text;
        }
    }
}
