/*
 * Stores, reads and rewrites an account's pending sync operations through ILocalDataService, which
 * keeps each operation as a serialized string row. Adding serializes the operation's type, tags
 * and args, and reading deserializes each row into an operation carrying the account id and row
 * id. UpdateSyncOperationAsync remaps message UIDs: CheckUpdateUid patches the operations and
 * collects their new strings, and then one batch update writes them back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models.SyncOperation;

namespace BelriVo.Core.DataStore.SyncOperation
{
    public class SyncOperationService
    {
        readonly ILocalDataService _service;

        public SyncOperationService(ILocalDataService service)
        {
            _service = service;
        }
        /// <summary>
        /// Default wiring: a LocalDataService built from the shared encryption key provider and
        /// HTML utility instances.
        /// </summary>
        public SyncOperationService() : this(new BelriVo.Core.Data.LocalDataService(BelriVo.Core.Common.Encryption.EncryptionKeyProvider.Instance, BelriVo.Core.Datastore.HtmlUtilityProxy.Instance))
        {
        }

        #region SyncOperation
        public Task<bool> AddSyncOperationAsync(IAccount account, ISyncOperation operation)
        {
            var serializer = new SyncOperationSerializer(operation.Type, operation.Tags, operation.Args);
            return _service.AddSyncOperationAsync(account.AccountId, serializer.Serialize());
        }

        public Task<bool> DeleteSyncOperationAsync(long id)
        {
            return _service.DeleteSyncOperationAsync(id);
        }

        /// <summary>
        /// Returns the first operation in the order the store returns them. It is null when the
        /// list is empty or the store returned null.
        /// </summary>
        public virtual async Task<ISyncOperation> GetSyncOperationAsync(IAccount account)
        {
            var list = await GetAllSyncOperationsAsync(account);
            return list?.FirstOrDefault();
        }

        public virtual async Task<IList<ISyncOperation>> GetAllSyncOperationsAsync(IAccount account)
        {
            var list = await _service.GetSyncOperationAsync(account.AccountId);
            // With null propagation, a null from the store yields null rather than an empty list.
            return list?.Select(it =>
            {
                var serializer = new SyncOperationSerializer(it.OperationString);
                return serializer.GetSyncOperation(account.AccountId, it.Id);
            }).ToList();
        }

        /// <summary>
        /// Every stored operation except the one with the given id is deserialized and checked. The
        /// store is written only when at least one operation changed, and the result is true in
        /// every case that returns.
        /// </summary>
        public async Task<bool> UpdateSyncOperationAsync(IAccount account, long id, Dictionary<long, long> uidMap)
        {
            var updateMap = new Dictionary<long, string>();
            foreach (var it in (await _service.GetSyncOperationAsync(account.AccountId)).Where((arg) =>
              {
                  return arg.Id != id;
              }))
            {
                var serializer = new SyncOperationSerializer(it.OperationString);
                var op = serializer.GetSyncOperation(account.AccountId, it.Id);
                CheckUpdateUid(op, uidMap, updateMap);
            }

            if (updateMap.Any())
            {
                await _service.UpdateSyncOperationAsync(updateMap);
            }
            return true;
        }

        /// <summary>
        /// Tags are modified in place. For example, with uidMap {42→1001}, a tag with MessageId 42
        /// gets Uid "1001", and tags whose ids are absent from the map are left untouched.
        /// </summary>
        internal void CheckUpdateUid(ISyncOperation operation, Dictionary<long, long> uidMap, Dictionary<long, string> updateMap)
        {
            var isModified = false;
            foreach (var tag in operation.Tags)
            {
                if (uidMap.ContainsKey(tag.MessageId))
                {
                    tag.Uid = $"{uidMap[tag.MessageId]}";
                    isModified = true;
                }
            }

            if (isModified)
            {
                // Re-serializes the operation with the patched tags. If its id is already in
                // updateMap, the first entry is kept and this one is dropped.
                var serializer = new SyncOperationSerializer(operation.Type, operation.Tags, operation.Args);
                if (!updateMap.ContainsKey(operation.Id))
                {
                    updateMap.Add(operation.Id, serializer.Serialize());
                }
            }
        }
        #endregion
    }
}
