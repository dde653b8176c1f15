/*
 * Declares a main page entry that exposes an icon, a title and its MainPageItemModel.
 */
using BelriVo.Core.UI.Models;

namespace BelriVo.Core.UI.ViewModels
{
    public interface IMainPageItem
    {
        string Icon { get; }
        string Title { get; }

        MainPageItemModel Model { get; }
    }
}
