/*
 * Presents a create-folder entry on the main page, with a fixed add icon and title from the app
 * resources, wrapping the model it was built from.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using BelriVo.Core;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Models;

namespace BelriVo.Core.UI.ViewModels
{
    public class CreateFolderItem : IMainPageItem
    {
        public string Icon => AppResources.IcAdd;

        public string Title => AppResources.CreateFolder;

        public MainPageItemModel Model { get; }

        /// <summary>
        /// The CreateFolderItemModel is stored as this item's Model, so callers see it through the
        /// common MainPageItemModel type.
        /// </summary>
        public CreateFolderItem(CreateFolderItemModel model)
        {
            Model = model;
        }
    }
}
