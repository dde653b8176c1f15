/*
 * Declares an entry alert shown on a given Page that asynchronously returns
 * EntryAlertArguments.ActionResult.
 */
using System.Threading.Tasks;
using Prism.Services;
using Xamarin.Forms;
using BelriVo.Core.UI.Models;

namespace BelriVo.Core.UI.Services
{
    public interface IEntryAlertService
    {
        //Prism.ServiceがPageの引数に対応していないのでIPageServiceの拡張を使う
        Task<EntryAlertArguments.ActionResult> DisplayAsync(Page page, EntryAlertArguments arguments);
    }
}
