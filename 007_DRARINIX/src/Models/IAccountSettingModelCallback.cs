/*
 * Receives the outcome of an account setting flow: finished with info, canceled, or an error with
 * info. It also lets the flow show alerts, request web authentication with a base URL and content,
 * and navigate.
 */
using System.Threading.Tasks;

namespace DRARINIX.Models
{
    public interface IAccountSettingModelCallback
    {
        void OnFinished(AccountSettingInfo accountInfo);

        void OnCanceled();

        void OnError(AccountSettingErrorInfo errorInfo);

        /// <summary>
        /// The cancel parameter defaults to null; the bool result carries the dialog's answer back
        /// to the caller.
        /// </summary>
        Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel = null);
        
        void OnWebAuthRequested(string baseUrl, string content);

        Task NavigateAsync(string navigationParameter);
    }
}
