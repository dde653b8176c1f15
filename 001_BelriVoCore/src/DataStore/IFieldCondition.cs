using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// One condition on one message field, used to build filter and search trees.
    /// </summary>
    public interface IFieldCondition
    {
        /// <summary>
        /// 条件フィールドのタイプ
        /// </summary>
        FieldType FieldTypeValue { get; }

        /// <summary>
        /// 条件の文字列
        /// </summary>
        string FieldConditionText();


        /// <summary>
        /// ModelからDataへの変換
        /// </summary>
        FieldConditionData ToFieldConditionData();
    }

    /// <summary>
    /// Typed form that carries the value compared against the field.
    /// </summary>
    public interface IFieldCondition<T> : IFieldCondition
    {
        /// <summary>
        /// 条件値
        /// </summary>
        T Value { get; }
    }
}
