/*
 * Runs a list of folder validators in order and reports the first failure, so several checks can
 * stand behind the one IFolderValidator interface.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public class CompositeFolderValidator : IFolderValidator
    {
        internal IList<IFolderValidator> ValidatorList { get; }

        public CompositeFolderValidator(IList<IFolderValidator> validators)
        {
            ValidatorList = validators;
        }

        public CompositeFolderValidator() : this(new List<IFolderValidator>())
        {
        }

        public async Task<FolderValidateResult> ValidateAsync()
        {
            // Each validator is awaited before the next starts, and the first invalid result stops
            // the loop, so later validators never run. An empty list yields Success.
            foreach (var validator in ValidatorList)
            {
                var validateResult = await validator.ValidateAsync();
                if (!validateResult.IsValid)
                {
                    return validateResult;
                }
            }
            return FolderValidateResult.Success;
        }
    }
}
