/*
 * Declares an account-removal result: a success flag and an error string getter.
 */
namespace BelriVo.Core.UI.Models
{
    public interface IRemoveAccountResult
    {
        bool IsSuccess
        {
            get;
        }

        string GetErrorString();
    }
}
