using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.DataStore;

namespace BelriVo.Core
{
    /// <summary>
    /// Tells which conditions a filter holds, looking through its whole condition tree.
    /// </summary>
    public static class FilterUtil
    {
        /// <summary>
        /// True when the filter holds a condition of the field type with the given values.
        /// </summary>
        public static bool IsEnableConditionForFieldType(IFilter filter, FieldType fieldType, string stringValue = null, int? intValue = null)
        {
            return GetFieldConditions(filter).Select(arg => arg.ToFieldConditionData())
                .Any(arg => arg.FieldType == FieldTypeUtil.FromFieldType(fieldType) && arg.stringValue == stringValue && arg.intValue == intValue);
        }

        public static bool IsEnableFlagCondition(this IFilter filter) => IsEnableConditionForFieldType(filter, FieldType.IsFlagged);

        public static bool IsEnableUnreadCondition(this IFilter filter) => IsEnableConditionForFieldType(filter, FieldType.IsUnread);

        public static bool IsEnableAttachmentCondition(this IFilter filter) => IsEnableConditionForFieldType(filter, FieldType.HasAttach);

        public static bool IsEnableIsContactsRegisteredCondition(this IFilter filter) => IsEnableConditionForFieldType(filter, FieldType.IsContactsRegistered);

        public static bool IsEnableFromAddressCondition(this IFilter filter) => IsEnableConditionForFieldType(filter, FieldType.FromAddress);

        public static bool IsEnableMessageKindCondition(this IFilter filter, int messageKind) =>
            IsEnableConditionForFieldType(filter, FieldType.MessageKind, intValue: messageKind);

        /// <summary>
        /// The conditions that carry text (keyword, subject, contact), in tree order.
        /// </summary>
        public static IList<StringValueFieldCondition> GetStringValueFieldConditions(IFilter filter)
        {
            return GetFieldConditions(filter).OfType<StringValueFieldCondition>().ToList();
        }

        private static IEnumerable<IFieldCondition> GetFieldConditions(IFilter filter)
        {
            var root = filter?.OperateCondition;
            return root == null ? Enumerable.Empty<IFieldCondition>() : GetFieldConditions(root);
        }

        private static IEnumerable<IFieldCondition> GetFieldConditions(IOperateCondition condition)
        {
            return condition.FieldConditionList.Concat(condition.OperateConditionList.SelectMany(GetFieldConditions));
        }
    }
}
