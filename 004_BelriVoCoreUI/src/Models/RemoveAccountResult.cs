/*
 * Records whether removing an account succeeded. The error text is empty on success and a resource
 * message on failure, and subclasses may override it.
 */
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Models
{
    /// <inheritdoc cref="IRemoveAccountResult"/>
    public class RemoveAccountResult : IRemoveAccountResult
    {
        public bool IsSuccess { get; }

        public RemoveAccountResult(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public virtual string GetErrorString()
        {
            return !IsSuccess ? AppResources.AccountDeleteResultError : "";
        }
    }


}
