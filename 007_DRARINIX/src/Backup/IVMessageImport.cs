using System;
using System.Threading.Tasks;

namespace DRARINIX.Backup
{
    /// <summary>
    /// Use to regist new account to enable receiving message from this app.
    /// </summary>
    public interface IVMessageImport : IDisposable
    {
        /// <summary>
        /// If you import, required this method.<br></br>
        /// Use to regist new account to enable receiving message from this app.
        /// </summary>
        Task<int> ImportMessageAsync();

        /// <summary>
        /// Notify a import request to be cancelled.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Post import processing.
        /// </summary>
        void NotifyStartCancel(string value = null);
    }
}
