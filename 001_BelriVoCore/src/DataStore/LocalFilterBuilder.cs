/*
 * Builds a filter by collecting values in one data-layer filter record, optionally seeded from an
 * existing filter, and hands that record to a new Filter on Build. Each setter writes one field
 * and returns the builder so calls can be chained. FilterId is taken only from a seed filter and
 * has no setter, so an unseeded builder keeps the record's default id.
 */
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// フィルタを作るよだよ。
    /// </summary>
    public class LocalFilterBuilder : IFilterBuilder
    {
        /// <summary>
        /// Created once per builder; every setter writes into this record and Build passes it on.
        /// </summary>
        private Data.FilterData _FilterData { get; }
            = new Data.FilterData();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="srcFilter">ソースとなるフィルタだよ。</param>
        public LocalFilterBuilder(IFilter srcFilter = null)
        {
            // Without a source filter, every field keeps the record's default until a setter
            // changes it.
            if (srcFilter != null)
            {
                _FilterData.FilterId = srcFilter.FilterId;
                _FilterData.Editable = srcFilter.Editable;
                _FilterData.FilterName = srcFilter.FilterName;
                _FilterData.IsMailGroupMode = srcFilter.IsMailGroupMode;
                // The seed's condition is converted directly, so a seed filter must carry a
                // condition; the OperateCondition setter below is the path that accepts null.
                _FilterData.OperateCondition = srcFilter.OperateCondition.ToOperateConditionData();
            }
        }

        /// <summary>
        /// 編集可能かどうか。
        /// </summary>
        public IFilterBuilder Editable(bool value)
        {
            _FilterData.Editable = value;
            return this;
        }

        /// <summary>
        /// フィルタ名。
        /// </summary>
        public IFilterBuilder FilterName(string value)
        {
            _FilterData.FilterName = value;
            return this;
        }

        /// <summary>
        /// グループモード。
        /// </summary>
        public IFilterBuilder IsMailGroupMode(bool value)
        {
            _FilterData.IsMailGroupMode = value;
            return this;
        }

        /// <summary>
        /// 絞り込み条件。
        /// </summary>
        public IFilterBuilder OperateCondition(IOperateCondition value)
        {
            // A null condition stores null instead of throwing, clearing any condition copied from
            // a seed.
            _FilterData.OperateCondition = value?.ToOperateConditionData();
            return this;
        }

        /// <summary>
        /// フィルターだよ作るよ。
        /// </summary>
        /// <returns>フィルターだよ。</returns>
        public IFilter Build()
        {
            // Build hands over the builder's own record rather than a copy made here, and a second
            // Build passes that same record again.
            return new Filter(_FilterData);
        }
    }
}
