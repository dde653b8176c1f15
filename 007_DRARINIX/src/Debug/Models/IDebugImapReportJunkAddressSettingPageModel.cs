/*
 * Lets a debug page read the report-junk address, replace it or restore the default, each
 * asynchronously, and be disposed when done.
 */
using System;
using System.Threading.Tasks;

namespace DRARINIX.Debug.Models
{
    public interface IDebugImapReportJunkAddressSettingPageModel : IDisposable
    {
        Task UpdateAddress(string address);

        Task SetDefaultAddress();

        Task<string> GetReportJunkAddress();
    }
}
