/*
 * Rejects folder names that the account type reserves. The public constructor resolves the
 * account's behavior through the dependency container and takes its IReservedFolderNameChecker.
 * The internal constructor accepts a checker directly. The check is synchronous, with the result
 * wrapped in a completed Task.
 */
using System.Threading.Tasks;
using BelriVo.Core.Common.Folder;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;
using Unity;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    /// <summary>
    /// 予約語のチェック
    /// </summary>
    public class ReservedFolderNameValidator : IFolderValidator
    {
        private readonly IReservedFolderNameChecker _checker;
        private readonly string _folderName;

        /// <summary>
        /// The container lookup and behavior resolution run at construction, so the container must
        /// already be configured with an IAccountBehaviorResolver.
        /// </summary>
        public ReservedFolderNameValidator(IAccount account, string folderName)
            : this(DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>().Resolve(account).ReservedFolderNameChecker, folderName)
        {
        }

        internal ReservedFolderNameValidator(IReservedFolderNameChecker reservedFolderNameChecker, string folderName)
        {
            _checker = reservedFolderNameChecker;
            _folderName = folderName;
        }

        public Task<FolderValidateResult> ValidateAsync()
        {
            return Task.FromResult(Validate());
        }

        private FolderValidateResult Validate()
        {
            // The reserved-name decision is left entirely to the checker; this class adds only the
            // result mapping.
            if (!_checker.IsReserved(_folderName))
                return FolderValidateResult.Success;

            return new FolderValidateResult
            {
                IsValid = false,
                Message = AppCoreResources.ReservedFolderNameError,
                ErrorData = FolderSettingsErrorCodes.ReservedFolderName.GetErrorData(ErrorLevel.WARN)
            };
        }
    }
}
