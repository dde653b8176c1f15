/*
 * Limits how many user-made folders an account may have, counting the UserMade entries in the
 * folder list from the data store.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Folder;
using BelriVo.Core.DataStore;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    /// <summary>
    /// ユーザーフォルダーの数の上限をチェック
    /// </summary>
    public class NumOfUserFolderReachingMaxValidator : IFolderValidator
    {
        private readonly IAccount _account;
        private readonly CommonDataStore _dataStore;

        /// <summary>
        /// ユーザーフォルダーの最大作成数
        /// </summary>
        protected virtual int MaxFolderSize => 20;

        /// <summary>
        /// The public constructor uses a new CommonDataStore; the internal one accepts a store to
        /// inject.
        /// </summary>
        public NumOfUserFolderReachingMaxValidator(IAccount account) : this(account, new CommonDataStore())
        {
        }

        internal NumOfUserFolderReachingMaxValidator(IAccount account, CommonDataStore dataStore)
        {
            _account = account;
            _dataStore = dataStore;
        }


        public async Task<FolderValidateResult> ValidateAsync()
        {
            var folderList = await _dataStore.GetFolderListAsync(_account);
            // Only user-made folders count toward the limit; other folder types in the list are
            // ignored.
            var targetFolderList = folderList.Where(f => f.FolderType == FolderType.UserMade);

            // Passes only while the count is below the limit. With the default of 20, 19 existing
            // folders pass and 20 fail, since this check asks whether one more can be added.
            if (MaxFolderSize > targetFolderList.Count()) return FolderValidateResult.Success;

            return new FolderValidateResult
            {
                IsValid = false,
                Message = AppCoreResources.TooManyFolderError,
                ErrorData = FolderSettingsErrorCodes.TooManyFolder.GetErrorData(ErrorLevel.WARN)
            };
        }
    }
}
