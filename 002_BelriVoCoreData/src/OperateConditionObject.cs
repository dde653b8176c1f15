/*
 * Stores a tree of conditions in Realm, where each node has an optional operator code, child nodes
 * of its own type, and leaf field conditions. The data constructor and ToOperateConditionData walk
 * the tree recursively in opposite directions. RemoveFromRealm deletes the tree bottom-up, since
 * removing a node in Realm does not remove the objects it links to.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.Data.Models;
using Realms;

namespace BelriVo.Core.Data
{
  [Preserve(AllMembers = true)]
  internal class OperateConditionObject : RealmObject
  {
    [Preserve]
    internal int? OperateType { get; set; }
    [Preserve]
    internal IList<OperateConditionObject> OperateConditionList { get; }
    [Preserve]
    internal IList<FieldConditionObject> FieldConditionList { get; }

    [Preserve]
    public OperateConditionObject()
    {
    }

    internal OperateConditionObject(
      IList<OperateConditionObject> operateConditionList,
      IList<FieldConditionObject> fieldConditionList)
    {
      this.OperateConditionList = operateConditionList;
      this.FieldConditionList = fieldConditionList;
    }

    internal OperateConditionObject(OperateConditionData data)
    {
      if (data == null) throw new ArgumentNullException();
      this.OperateType = data.OperateType;
      // Children are converted recursively, so nested lists of any depth are copied in order.
      foreach (var operateCondition in data.OperateConditionList)
      {
        this.OperateConditionList.Add(new OperateConditionObject(operateCondition));
      }
      foreach (var fieldCondition in data.FieldConditionList)
      {
        this.FieldConditionList.Add(new FieldConditionObject(fieldCondition));
      }
    }

    internal OperateConditionData ToOperateConditionData()
    {
      var operateCondition = new OperateConditionData();
      operateCondition.OperateType = this.OperateType;
      foreach (var item in this.OperateConditionList)
      {
        operateCondition.OperateConditionList.Add(item.ToOperateConditionData());
      }
      foreach (var item in this.FieldConditionList)
      {
        operateCondition.FieldConditionList.Add(item.ToFieldConditionData());
      }
      return operateCondition;
    }

    internal void RemoveFromRealm(RealmWrapper realm)
    {
      // Iterates a copy because removing a child from the realm also drops it from the live list,
      // which would disturb the loop.
      foreach (var childOperateCondition in 
        new List<OperateConditionObject>(this.OperateConditionList))
      {
        childOperateCondition.RemoveFromRealm(realm);
      }
      foreach (var childFieldCondition in
        new List<FieldConditionObject>(this.FieldConditionList))
      {
        realm.Remove(childFieldCondition);
      }
      // The node itself goes last, after all its descendants.
      realm.Remove(this);
    }

  }
}
