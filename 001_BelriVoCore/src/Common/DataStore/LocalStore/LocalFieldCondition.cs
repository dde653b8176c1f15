/*
 * Translates stored field-condition records into typed condition objects and back. The builder
 * picks a concrete class from the numeric field type and hands it the record's string or int
 * value. Each class then reports its FieldType and renders display text, either a resource string
 * or its own value. It rebuilds a FieldConditionData through one of three abstract bases, one per
 * value shape: no value, string, or nullable int. Writing back sets the field type, the value-type
 * tag for that shape, and only that shape's value slot.
 */
using System;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.DataStore.LocalStore {
    public static class LocalFieldConditionBuilder {
        public static IFieldCondition NewFieldCondition(FieldConditionData data) {
            // Only the field type and the two value slots are read; the record's FieldValueType
            // plays no part in choosing the class.
            return NewFieldCondition(data.FieldType, data.stringValue, data.intValue);
        }

        public static IFieldCondition NewFieldCondition(int? fieldType, string value = null, int? valueInt = null) {
            // A missing field type is rejected before the switch, with the same exception that an
            // unknown type gets in the default case.
            if(fieldType == null) {
                throw new NotSupportedException();
            }
            // Each case passes only the value its class uses: the string for Keyword, Subject and
            // Contact, the int for MessageKind and LikelyToBeRead, and nothing for the rest. A
            // value in an unused slot is dropped and will not appear when the condition is written
            // back.
            switch(fieldType) {
                case ((int)FieldType.IsFlagged):
                    return new LocalIsFlaggedFieldCondition();
                case ((int)FieldType.IsUnread):
                    return new LocalIsUnreadFieldCondition();
                case ((int)FieldType.HasAttach):
                    return new LocalHasAttachFieldCondition();
                case ((int)FieldType.Keyword):
                        return new LocalKeywordFieldCondition(value);
                case ((int)FieldType.IsContactsRegistered):
                    return new LocalIsContactsRegisteredFieldCondition();
                case ((int)FieldType.FromAddress):
                    return new LocalFromAddressFieldCondition();
                case ((int)FieldType.Subject):
                    return new LocalSubjectFieldCondition(value);
                case ((int)FieldType.Contact):
                    return new LocalContactFieldCondition(value);
                case ((int)FieldType.MessageKind):
                    return new LocalMessageKindCondition(valueInt);
                case ((int)FieldType.LikelyToBeRead):
                    return new LocalLikelyToBeReadCondition(valueInt);
                default:
                    throw new NotSupportedException();
            }
        }
    }

    /// <summary>
    /// Base for conditions that carry no value; their records hold only the field type and the
    /// NoValue tag, leaving stringValue and intValue unset.
    /// </summary>
    public abstract class NoValueFieldCondition : IFieldCondition {
        public abstract FieldType FieldTypeValue { get; }

        public FieldConditionData ToFieldConditionData() {
            return new FieldConditionData {
                FieldType = FieldTypeUtil.FromFieldType(FieldTypeValue),
                FieldValueType = FieldValueTypeUtil.FromFieldValueType(FieldValueType.NoValue),
            };
        }

        public abstract string FieldConditionText();
    }

    /// <summary>
    /// Base for conditions that carry a string. Value is fixed at construction and may be null,
    /// since the builder passes the record's stringValue without checking it.
    /// </summary>
    public abstract class StringValueFieldCondition : IFieldCondition<string>
    {
        public abstract FieldType FieldTypeValue { get; }

        public string Value { get; }

        public StringValueFieldCondition(string value)
        {
            Value = value;
        }

        public FieldConditionData ToFieldConditionData() {
            return new FieldConditionData {
                FieldType = FieldTypeUtil.FromFieldType(FieldTypeValue),
                FieldValueType = FieldValueTypeUtil.FromFieldValueType(FieldValueType.StringValue),
                stringValue = Value
            };
        }

        public abstract string FieldConditionText();
    }

    /// <summary>
    /// Base for conditions that carry a nullable int, written back to intValue with the IntValue
    /// tag; a null Value is written back as null.
    /// </summary>
    public abstract class IntValueFieldCondition : IFieldCondition<int?> {
        public abstract FieldType FieldTypeValue { get; }
        public abstract string FieldConditionText();

        public int? Value { get; }

        public IntValueFieldCondition(int? value) {
            Value = value;
        }

        public FieldConditionData ToFieldConditionData() {
            return new FieldConditionData {
                FieldType = FieldTypeUtil.FromFieldType(FieldTypeValue),
                FieldValueType = FieldValueTypeUtil.FromFieldValueType(FieldValueType.IntValue),
                intValue = Value
            };
        }
    }

    public class LocalIsFlaggedFieldCondition : NoValueFieldCondition {
        public override FieldType FieldTypeValue { get; } = 
            FieldType.IsFlagged;

        public override string FieldConditionText() {
            return Resources.AppCoreResources.ConditionFlagged;
        }
    }

    public class LocalIsUnreadFieldCondition : NoValueFieldCondition {
        public override string FieldConditionText() {
            return Resources.AppCoreResources.ConditionUnread;
        }

        public override FieldType FieldTypeValue { get; } =
            FieldType.IsUnread;
    }

    public class LocalHasAttachFieldCondition : NoValueFieldCondition {
        public override string FieldConditionText() {
            return Resources.AppCoreResources.ConditionHasAttachment;
        }

        public override FieldType FieldTypeValue { get; } =
            FieldType.HasAttach;
    }

    public class LocalKeywordFieldCondition : StringValueFieldCondition {
        public override FieldType FieldTypeValue { get; } =
            FieldType.Keyword;

        public LocalKeywordFieldCondition(string value) : base(value) {
        }

        public override string FieldConditionText()
        {
            // Keyword, subject and contact conditions show their own value as text, so a null
            // value yields null text.
            return Value;
        }
    }

    public class LocalSubjectFieldCondition : StringValueFieldCondition
    {
        public override FieldType FieldTypeValue { get; } =
            FieldType.Subject;

        public LocalSubjectFieldCondition(string value) : base(value) {
        }

        public override string FieldConditionText()
        {
            return Value;
        }
    }

    public class LocalContactFieldCondition : StringValueFieldCondition
    {
        public override FieldType FieldTypeValue { get; } =
            FieldType.Contact;

        public LocalContactFieldCondition(string value) : base(value) {
        }

        public override string FieldConditionText()
        {
            return Value;
        }
    }

    public class LocalIsContactsRegisteredFieldCondition : NoValueFieldCondition
    {
        public override string FieldConditionText()
        {
            return Resources.AppCoreResources.ConditionIsContactsRegistered;
        }

        public override FieldType FieldTypeValue { get; } =
            FieldType.IsContactsRegistered;
    }

    public class LocalFromAddressFieldCondition : NoValueFieldCondition
    {
        public override string FieldConditionText()
        {
            return Resources.AppCoreResources.ConditionInfoMail;
        }

        public override FieldType FieldTypeValue { get; } =
            FieldType.FromAddress;
    }

    public class LocalMessageKindCondition : IntValueFieldCondition {
        public override FieldType FieldTypeValue { get; } =
            FieldType.MessageKind;

        public LocalMessageKindCondition(int? value) : base(value) {
        }

        /// <summary>
        /// Only the received and sent kinds have text. Any other value, including null, throws
        /// NotSupportedException here, when the text is requested, not when the builder creates the
        /// condition.
        /// </summary>
        public override string FieldConditionText() {
            switch(Value)
            {
                case (int)MessageKind.ReceivedMail:
                    return Resources.AppCoreResources.ConditionAllReceiveMessage;
                case (int)MessageKind.SentMail:
                    return Resources.AppCoreResources.ConditionAllSentMessage;
                default:
                    throw new NotSupportedException();
            }
        }
    }

    public class LocalLikelyToBeReadCondition : IntValueFieldCondition {
        public LocalLikelyToBeReadCondition(int? value) : base(value) {
        }

        public override FieldType FieldTypeValue { get; } =
            FieldType.LikelyToBeRead;

        public override string FieldConditionText() {
            // The stored int does not affect the text; every likely-to-be-read condition shows the
            // same resource string.
            return Resources.AppCoreResources.ConditionLikelyToBeRead;
        }
    }
}
