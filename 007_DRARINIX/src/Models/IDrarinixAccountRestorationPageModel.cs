using System;
using System.Threading.Tasks;

namespace DRARINIX.Models
{
    /// <summary>
    /// Restores accounts and returns a tuple of a success flag and a message.
    /// </summary>
    public interface IDrarinixAccountRestorationPageModel : IDisposable
    {
        Task<(bool isSuccess, string message)> RestoreAccountsAsync();
    }
}
