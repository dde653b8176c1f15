using System.Collections.Generic;
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// A node of the condition tree: child nodes plus field conditions on this level.
    /// </summary>
    public interface IOperateCondition
    {
        /// <summary>
        /// 条件一覧
        /// </summary>
        IList<IOperateCondition> OperateConditionList { get; }

        /// <summary>
        /// 条件を追加する
        /// </summary>
        void AddOperateCondition(IOperateCondition operateCondition);

        /// <summary>
        /// フィールドの検索条件一覧
        /// </summary>
        IList<IFieldCondition> FieldConditionList { get; }

        /// <summary>
        /// フィールドの検索条件を追加する
        /// </summary>
        void AddFieldCondition(IFieldCondition fieldCondition);

        /// <summary>
        /// 条件文字列
        /// </summary>
        string OperateConditionText();

        /// <summary>
        /// Dataに変換メソッド
        /// </summary>
        /// <returns>OperateConditionData</returns>
        OperateConditionData ToOperateConditionData();
    }
}
