/*
 * Persists a message filter keyed by FilterId, with its name, flags, an optional operate condition
 * and a list of messages. The constructor sets the key, runs SetFilterConditions, and assigns
 * Messages only after that call. ToFilterData copies the scalar fields and the condition back out,
 * without the messages.
 */
using Realms;
using System;
using System.Collections;
using System.Collections.Generic;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    [Preserve(AllMembers = true)]
    class FilterObject : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        internal Int32 FilterId { get; set; }

        [Preserve]
        internal String FilterName { get; set; }

        [Preserve]
        internal Boolean IsMailGroupMode { get; set; }

        [Preserve]
        internal Boolean Editable { get; set; }

        [Preserve]
        internal OperateConditionObject OperateCondition { get; set; }

        [Preserve]
        public IList<MessageObject> Messages { get; }

        public FilterObject() { }

        internal FilterObject(FilterData data, IList<MessageObject> messages)
        {
            if (data == null) throw new ArgumentNullException();
            FilterId = data.FilterId;
            // Construction and later edits both go through this routine, so name, condition and
            // flags are set the same way in each case.
            SetFilterConditions(data);
            Messages = messages;
        }

        internal void SetFilterConditions(FilterData data)
        {
            if (data == null) throw new ArgumentNullException();
            FilterName = data.FilterName;
            // A null condition leaves any existing OperateCondition in place rather than clearing
            // it.
            if (data.OperateCondition != null)
            {
                // A new condition object is built each time, replacing the previous reference
                // rather than updating it.
                OperateCondition = new OperateConditionObject(data.OperateCondition);
            }
            IsMailGroupMode = data.IsMailGroupMode;
            Editable = data.Editable;
            // Changing the conditions empties the stored message list; the null check skips this
            // when no list is set.
            Messages?.Clear();
        }

        internal FilterData ToFilterData()
        {
            var data = new FilterData();
            data.FilterId = FilterId;
            data.FilterName = FilterName;
            if (OperateCondition != null)
            {
                data.OperateCondition = OperateCondition.ToOperateConditionData();
            }
            data.IsMailGroupMode = IsMailGroupMode;
            data.Editable = Editable;
            return data;
        }

        internal void RemoveFromRealm(RealmWrapper realm)
        {
            // The condition is a separate Realm object, so it is removed first; removing only the
            // filter would leave it stored.
            OperateCondition?.RemoveFromRealm(realm);
            realm.Remove(this);
        }
    }
}
