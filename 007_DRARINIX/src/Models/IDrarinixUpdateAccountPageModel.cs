/*
 * Updates an existing account: StartUpdateAsync takes the account, results go through Callback,
 * and the view binds WebSource and UserAgent.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core;
using Reactive.Bindings;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;

namespace DRARINIX.Models
{
    public interface IDrarinixUpdateAccountPageModel : IDisposable
    {
        Task StartUpdateAsync(IAccount account);
        IAccountSettingModelCallback Callback { get; set; }

        Task ExecuteUrlAsync(string url);

        ReactiveProperty<WebViewSource> WebSource { get; }
        ReactiveProperty<string> UserAgent { get; }

        void Initialize();
    }
}
