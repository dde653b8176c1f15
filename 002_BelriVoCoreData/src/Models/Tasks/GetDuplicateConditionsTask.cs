/*
 * Checks incoming field conditions against those already attached to the account's folders. Each
 * incoming condition that matches an existing one is reported together with the folder that owns
 * the match. The work runs on a thread pool task that opens its own Realm instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Objects;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class GetDuplicateConditionsTask
    {
        private readonly int _accountId;
        private readonly IList<FieldConditionData> _fieldConditionList;

        public GetDuplicateConditionsTask(int accountId, IList<FieldConditionData> fieldConditionList)
        {
            _accountId = accountId;
            _fieldConditionList = fieldConditionList;
        }

        public Task <IList<DuplicationResultData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                return Execute();
            });
        }

        private IList<DuplicationResultData> Execute()
        {
            var targetCondition = new List<DuplicationResultData>();
            using (var realmWrapper = new DefaultRealmFactory().GetInstance())
            {
                // Loads the account's folders with ToArray, then flattens them into folder and
                // condition pairs so a match can report its owning folder.
                var nowFolderConditions = realmWrapper.All<FolderObject>().Where(f => f.AccountId == _accountId)
                    .ToArray().SelectMany(folder => folder.FieldConditionList, (folder, condition) => new { folder, condition }).ToArray();

                foreach (var condition in _fieldConditionList.ToArray())
                {
                    // A condition with no field type or with empty text is skipped and never
                    // reported.
                    if ((condition.FieldType != null) && !string.IsNullOrEmpty(condition.stringValue))
                    {
                        // A match needs the same FieldType and text that is equal under ordinal,
                        // case-insensitive comparison, so "Foo" matches "FOO". Only the first
                        // matching pair is used, so each incoming condition yields at most one
                        // result.
                        var sameCondition = nowFolderConditions.FirstOrDefault(c => c.condition.FieldType == condition.FieldType && condition.stringValue.Equals(c.condition.stringValue, System.StringComparison.OrdinalIgnoreCase));
                        if (sameCondition != null)
                        {
                            // The folder is converted inside the using block, before the Realm
                            // instance is disposed.
                            targetCondition.Add(new DuplicationResultData(sameCondition.folder.ToFolderData(), condition));
                        }
                    }
                }
            }
            return targetCondition;
        }
    }
}
