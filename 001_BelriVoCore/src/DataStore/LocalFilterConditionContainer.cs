/*
 * Exposes a model-layer filter condition record as read-only sequences of search target folder
 * ids, registered addresses and sender addresses. Each property reads straight from the wrapped
 * record on every access, and ToFilterConditionContainer returns that same record to callers that
 * need the model type.
 */
using System.Collections.Generic;

using ModelData = BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// フィルター条件入れ物だよデータベースだよ。
    /// </summary>
    public class LocalFilterConditionContainer : IFilterConditionContainer
    {
        /// <summary>
        /// Getter-only, so it is set once in the constructor and never replaced.
        /// </summary>
        private ModelData.FilterConditionContainer _container { get; }

        /// <summary>
        /// 探索対象フォルダIDのリスト。
        /// </summary>
        public IEnumerable<long> SearchTargetFolderIds
        {
            get
            {
                // The record's own collection is returned typed as IEnumerable; no snapshot is
                // taken here.
                return _container.SearchTargetFolderIds;
            }
        }

        /// <summary>
        /// 登録済みアドレスの検索リスト。
        /// </summary>
        public IEnumerable<string> RegisterdAddresses
        {
            get
            {
                return _container.RegisterdAddresses;
            }
        }

        /// <summary>
        /// FROMアドレスの検索リスト。
        /// </summary>
        public IEnumerable<string> FromAddresses
        {
            get
            {
                return _container.FromAddresses;
            }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="container">フィルター条件入れ物だよ。</param>
        public LocalFilterConditionContainer(ModelData.FilterConditionContainer container)
        {
            // Public, unlike the device information wrapper's constructor, so any caller can wrap
            // a record; a null record is accepted and throws only when a property is read.
            _container = container;
        }

        /// <summary>
        /// フィルター条件入れ物だよデータベースだよを返すよ。
        /// </summary>
        /// <returns>フィルター条件入れ物だよデータベースだよ。</returns>
        public ModelData.FilterConditionContainer ToFilterConditionContainer()
        {
            // Returns the stored reference, the same one the properties read from.
            return _container;
        }
    }
}
