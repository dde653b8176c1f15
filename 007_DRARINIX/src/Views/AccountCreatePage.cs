using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data.Models;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Xamarin.Auth;

namespace DRARINIX.Views
{
    /// <summary>
    /// Subclass with no changes, kept under the DRARINIX.Views namespace.
    /// </summary>
    public class AccountCreatePage : BelriVo.Core.UI.Views.AccountCreatePage
    {
        public AccountCreatePage()
        {
        }
    }
}
