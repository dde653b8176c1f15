/*
 * Defines an abstract base for mail search result page models. It extends the mail list page model
 * with a search strategy and a filter-saving operation, both of which subclasses must implement.
 * Its constructors only forward their arguments to the matching MailListPageModel constructors.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Error;
using BelriVo.Core.Logging;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.MailSearchResult;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Models
{
public abstract class AbstractMailSearchResultPageModel : MailListPageModel
{
    /// <summary>
    /// Each concrete subclass supplies the strategy that decides how its search results are
    /// produced.
    /// </summary>
    public abstract ISearchResultStrategy Strategy { get; set; }

    /// <summary>
    /// Saves the current search under the given name as a filter and returns an IErrorData
    /// describing the outcome.
    /// </summary>
    internal abstract Task<IErrorData> SaveFilterAsync(string filterName);

    public AbstractMailSearchResultPageModel()
    {
    }

    public AbstractMailSearchResultPageModel(IProfileIconProvider provider) : base(provider)
    {
    }

    protected internal AbstractMailSearchResultPageModel(TaskScheduler scheduler) : base(scheduler)
    {
    }

    internal AbstractMailSearchResultPageModel(
        AccountManager accountManager,
        IProfileIconProvider provider) : base(accountManager, provider)
    {
    }
}
}
