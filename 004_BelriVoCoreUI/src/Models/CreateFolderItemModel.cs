/*
 * Decides whether the create-folder entry may open its next page. The public check resolves a
 * folder-count-limit validator for the account from the container and passes it to the internal
 * overload, which awaits the validation.
 */
using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;
using System;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.UI.Models
{
    public class CreateFolderItemModel : MainPageItemModel
    {
        public CreateFolderItemModel(IAccount account)
        {
            Account = account;
            Icon = AppResources.IcAdd;
            Title = AppResources.CreateFolder;
        }

        public override Task<(bool, string)> CanGoToNextPageAsync()
        {
            IFolderValidator validator = DependencyManager.Instance.Container.Resolve<IFolderValidatorFactory>().GetFolderNumberLimitValidator(Account);
            return CanGoToNextPageAsync(validator);
        }

        internal async Task<(bool, string)> CanGoToNextPageAsync(IFolderValidator folderUtility)
        {
            FolderValidateResult result = await folderUtility.ValidateAsync();
            // On success the message is an empty string. On failure the validator's message and
            // error data are combined into coded error text.
            return result.IsValid ? (true, "") :
                (false, ErrorCodeUtil.CreateErrorTextWithCode(result.Message, result.ErrorData));
        }
    }
}
