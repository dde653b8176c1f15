/*
 * Models a tree of And/Or conditions, where each node holds field conditions as leaves and nested
 * operate conditions as children. The builder turns a stored OperateConditionData into this tree
 * recursively, choosing the node class from the operate type. ToOperateConditionData walks the
 * tree back into records, with each subclass stamping its own operate type onto the result.
 * OperateConditionText flattens a node and everything below it into comma-separated text.
 */
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelriVo.Core.Common.DataStore.LocalStore {
    public static class LocalOperateConditionBuilder {
        public static IOperateCondition NewOperateCondition(OperateConditionData data) {
            var result = GetOperateCondition(data.OperateType);
            // Field conditions are built first, then nested conditions by recursion. An unknown
            // operate or field type anywhere in the tree throws NotSupportedException, and no tree
            // is returned.
            result.FieldConditionList = data.FieldConditionList.Select(arg => LocalFieldConditionBuilder.NewFieldCondition(arg)).ToList();
            result.OperateConditionList = data.OperateConditionList.Select(arg => NewOperateCondition(arg)).ToList();
            return result;
        }

        /// <summary>
        /// Returns an empty node of the given type, to be filled afterwards with AddFieldCondition
        /// and AddOperateCondition.
        /// </summary>
        public static IOperateCondition NewOperateCondition(int? operateType) {
            return GetOperateCondition(operateType);
        }

        private static LocalOperateCondition GetOperateCondition(int? operateType) {
            switch(operateType) {
                case ((int)OperateType.And):
                    return new LocalAndOperateCondition();
                case ((int)OperateType.Or):
                    return new LocalOrOperateCondition();
                default:
                    throw new NotSupportedException();
            }
        }
    }

    public abstract class LocalOperateCondition : IOperateCondition {
        private readonly List<IFieldCondition> _fieldConditionList =
            new List<IFieldCondition>();

        public IList<IFieldCondition> FieldConditionList {
            // The getter hands out a copy, so changes to the returned list never reach the node;
            // use the Add methods instead. The internal setter replaces the contents, not the list
            // object itself.
            get => new List<IFieldCondition>(_fieldConditionList);
            internal set {
                _fieldConditionList.Clear();
                _fieldConditionList.AddRange(value);
            }
        }

        private readonly List<IOperateCondition> _operateConditionList =
            new List<IOperateCondition>();

        public IList<IOperateCondition> OperateConditionList {
            get => new List<IOperateCondition>(_operateConditionList);
            internal set {
                _operateConditionList.Clear();
                _operateConditionList.AddRange(value);
            }
        }

        /// <summary>
        /// Each public constructor fills just one of the two lists; the other starts empty.
        /// </summary>
        public LocalOperateCondition(IList<IFieldCondition> fieldConditions) {
            FieldConditionList = fieldConditions;
        }

        public LocalOperateCondition(IList<IOperateCondition> operateConditions) {
            OperateConditionList = operateConditions;
        }

        internal LocalOperateCondition() {
        }

        public void AddOperateCondition(IOperateCondition opeateCondition) {
            _operateConditionList.Add(opeateCondition);
        }

        public void AddFieldCondition(IFieldCondition fieldCondition) {
            _fieldConditionList.Add(fieldCondition);
        }

        public virtual string OperateConditionText() {
            var fieldConditionText = FieldConditionList.Select(arg => arg.FieldConditionText());
            var operateConditionText = 
                OperateConditionList.Select(arg => arg.OperateConditionText());
            // Field texts come before nested texts, and all are joined with commas whatever the
            // node type. A node with keyword "abc" and subject "def" gives "abc,def" for And and
            // Or alike. A nested node's own "x,y" is appended without brackets, giving
            // "abc,def,x,y".
            return string.Join(",", fieldConditionText.Concat(operateConditionText));
        }

        public virtual OperateConditionData ToOperateConditionData() {
            // OperateType is left unset here; the And and Or subclasses set it after calling this.
            // AddRange is called directly on the new object's lists, so those lists must already
            // exist when it is constructed.
            var reuslt = new OperateConditionData();
            reuslt.OperateConditionList.AddRange(
                OperateConditionList.Select(arg => arg.ToOperateConditionData())
            );
            reuslt.FieldConditionList.AddRange(
                FieldConditionList.Select(arg => arg.ToFieldConditionData())
            );
            return reuslt;
        }
    }

    public class LocalAndOperateCondition : LocalOperateCondition {
        public LocalAndOperateCondition(IList<IFieldCondition> fieldConditions) : base(fieldConditions) {
        }

        public LocalAndOperateCondition(IList<IOperateCondition> operateConditions) : base(operateConditions) {
        }

        internal LocalAndOperateCondition() : base() {
        }

        public override OperateConditionData ToOperateConditionData() {
            var result = base.ToOperateConditionData();
            result.OperateType = OperateTypeUtil.FromOperateType(OperateType.And);
            return result;
        }
    }

    public class LocalOrOperateCondition : LocalOperateCondition {
        public LocalOrOperateCondition(IList<IFieldCondition> fieldConditions) : base(fieldConditions) {
        }

        public LocalOrOperateCondition(IList<IOperateCondition> operateConditions) : base(operateConditions) {
        }

        internal LocalOrOperateCondition() : base() {
        }

        public override OperateConditionData ToOperateConditionData() {
            var result = base.ToOperateConditionData();
            result.OperateType = OperateTypeUtil.FromOperateType(OperateType.Or);
            return result;
        }
    }
}
