/*
 * Declares small platform hooks used across the UI: power-save and animation checks, an async
 * permission request, and closing the application or the current page. It also declares internal
 * enums for date ranges and displayed message kinds.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Web;

using BelriVo.Core.DataStore;
using BelriVo.Core.Notification;
using BelriVo.Core.UI.Models;
using Plugin.Permissions.Abstractions;

namespace BelriVo.Core.UI.Utility
{
    public interface ISystemUtil
    {
        bool IsPowerSaveModeEnabled();
        bool IsAnimationEnabled();
    }

    internal enum DateType
    {
        TODAY, THIS_YEAR, LAST_YEAR, FUTURE
    }

    public interface IPermissionChecker
    {
        Task<bool> RequestPermissionAsync(Permission permission);
    }

    internal enum DisplayMessageKind
    {
        RECEIVED,
        SENT,
        DRAFT,
    }

    public interface IApplicationCloser
    {
        /// <summary>
        /// Omitting the argument passes true.
        /// </summary>
        void CloseApplication(bool closeMainWindow = true);
    }

    public interface ICurrentPageCloser
    {
        void CloseCurrentPage();
    }
}
