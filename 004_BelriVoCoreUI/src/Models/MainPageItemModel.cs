using System;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// One row of the main page: a folder of an account, or a filter. Tapping it opens its list.
    /// </summary>
    public class MainPageItemModel : IDisposable
    {
        public IAccount Account { get; set; }
        public IFolder Folder { get; set; }
        public IFilter Filter { get; set; }
        public bool IsFilter => Filter != null;
        public string Icon { get; set; }
        public string Title { get; set; }
        public string OneTouchAction { get; set; }
        public bool Archived { get; set; }
        public ReactiveProperty<int> UnreadCount { get; } = new ReactiveProperty<int>();

        public static MainPageItemModel FromFolder(IFolder folder, string displayName, IFolderDisplayResolver resolver, bool archived)
        {
            var model = new MainPageItemModel
            {
                Folder = folder,
                Title = displayName,
                Icon = resolver.GetIconPath(folder),
                Archived = archived,
            };
            model.UnreadCount.Value = folder.RemoteUnreadCount;
            return model;
        }

        public static MainPageItemModel FromFilter(IFilter filter, string displayName)
        {
            return new MainPageItemModel
            {
                Filter = filter,
                Title = displayName,
                Icon = "ic_filter",
            };
        }

        /// <summary>
        /// Whether the page of this item may open; the text says why not.
        /// </summary>
        public virtual Task<(bool, string)> CanGoToNextPageAsync()
        {
            return Task.FromResult((true, ""));
        }

        public void Dispose()
        {
            UnreadCount.Dispose();
        }
    }
}
