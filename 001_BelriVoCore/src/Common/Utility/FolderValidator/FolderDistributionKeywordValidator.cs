/*
 * Validates the keyword of each distribution condition against its field type. Conditions with no
 * FieldType or with a blank value are skipped. The first remaining condition whose keyword fails
 * CheckKeyword for the account's protocol produces a warning naming the keyword. The work is
 * synchronous, with the result wrapped in a completed Task.
 */
using BelriVo.Core.Common.Folder;
using BelriVo.Core.DataStore;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public class FolderDistributionKeywordValidator : IFolderValidator
    {
        private readonly IAccount _account;
        private readonly IList<FieldConditionData> _conditionData;

        public FolderDistributionKeywordValidator(
            IAccount account,
            IList<FieldConditionData> conditionData)
        {
            _account = account;
            _conditionData = conditionData;
        }

        public Task<FolderValidateResult> ValidateAsync()
        {
            // A lazy query: the filter runs as the foreach below enumerates it, so enumeration
            // stops at the first failing condition. Only the trimmed value is checked for
            // blankness; CheckKeyword receives the untrimmed value.
            var validateTarget = _conditionData
                .Where(arg => arg.FieldType != null &&
                              !string.IsNullOrEmpty(arg.stringValue?.Trim()) &&
                              !FieldTypeUtil.ToFieldType(arg.FieldType.Value).CheckKeyword(_account.ProtocolType, arg.stringValue));

            // Returns on the first invalid condition, so only one error is reported even when
            // several keywords are invalid.
            foreach (var data in validateTarget)
            {
                // Only MailAddress and Domain can fail CheckKeyword, so these two cases cover
                // every item the filter lets through.
                switch (FieldTypeUtil.ToFieldType(data.FieldType.Value))
                {
                    case FieldType.MailAddress:
                        {
                            var errorData = FolderSettingsErrorCodes.InvalidMailAddress.GetErrorData(ErrorLevel.WARN);
                            var message = string.Format(AppCoreResources.InvalidMailAddressForDistribution, data.stringValue);

                            return Task.FromResult(
                                new FolderValidateResult()
                                {
                                    IsValid = false,
                                    Message = message,
                                    ErrorData = errorData
                                });
                        }
                    case FieldType.Domain:
                        {
                            var errorData = FolderSettingsErrorCodes.InvalidDomain.GetErrorData(ErrorLevel.WARN);
                            var message = string.Format(AppCoreResources.InvalidDomainForDistribution, data.stringValue);

                            return Task.FromResult(
                                new FolderValidateResult()
                                {
                                    IsValid = false,
                                    Message = message,
                                    ErrorData = errorData
                                });
                        }
                }
            }

            return Task.FromResult(FolderValidateResult.Success);
        }
    }
}
