/*
 * Persists one field condition as a Realm object: a field type, a value type, and nullable bool,
 * int and string value slots. The data-taking constructor copies every field from a
 * FieldConditionData, and ToFieldConditionData copies the same five fields back.
 */
using Realms;
using System;

namespace BelriVo.Core.Data
{
    [Preserve(AllMembers = true)]
    class FieldConditionObject : RealmObject
    {
        [Preserve]
        internal Int32? FieldType { get; set; }

        [Preserve]
        internal Int32? FieldValueType { get; set; }

        [Preserve]
        internal Boolean? boolValue { get; set; }

        [Preserve]
        internal Int32? intValue { get; set; }

        [Preserve]
        internal String stringValue { get; set; }

        /// <summary>
        /// Parameterless constructor used by Realm when it creates instances for stored objects.
        /// </summary>
        public FieldConditionObject() { }

        internal FieldConditionObject(FieldConditionData data)
        {
            // A null argument throws ArgumentNullException with no parameter name, before any
            // field is set.
            if (data == null) throw new ArgumentNullException();
            FieldType = data.FieldType;
            FieldValueType = data.FieldValueType;
            boolValue = data.boolValue;
            stringValue = data.stringValue;
            intValue = data.intValue;
        }

        internal FieldConditionData ToFieldConditionData()
        {
            return new FieldConditionData()
            {
                FieldType = FieldType,
                FieldValueType = FieldValueType,
                boolValue = boolValue,
                stringValue = stringValue,
                intValue = intValue,
            };
        }
    }
}
