using BelriVo.Core.Common.DataStore.LocalStore;
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// A filter read straight through from its stored record.
    /// </summary>
    public class Filter : IFilter
    {
        private Data.FilterData _data { get; }

        public Filter(Data.FilterData data)
        {
            _data = data;
        }

        public int FilterId => _data.FilterId;

        public string FilterName => _data.FilterName;

        public bool IsMailGroupMode => _data.IsMailGroupMode;

        public bool Editable => _data.Editable;

        /// <summary>
        /// Built anew from the record on each read; null when the filter has no condition.
        /// </summary>
        public IOperateCondition OperateCondition =>
            _data.OperateCondition == null ? null : LocalOperateConditionBuilder.NewOperateCondition(_data.OperateCondition);

        public Data.FilterData ToFilterData()
        {
            return _data;
        }
    }
}
