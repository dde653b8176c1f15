/*
 * Wraps folder models as bindable items grouped for a folder list page. Each group copies its
 * model's title and builds one item per folder model, and each item holds the page weakly and
 * sends its delete command to the page's async folder deletion.
 */
using System;
using Reactive.Bindings;
using Prism.Commands;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Resources;
using Acr.UserDialogs;


namespace BelriVo.Core.UI.ViewModels
{
    public class FolderGroup : ReactiveCollection<FolderItem>
    {
        internal FolderItemGroupModel Model { get; }

        public string GroupTitle { get; set; }

        public int GroupHeaderHeight { get; set; }

        public FolderGroup(MailFolderListPageViewModel parent, FolderItemGroupModel model)
        {
            Model = model;
            GroupTitle = model.GroupTitle;
            // Untitled groups (null or empty title) get a zero-height header; otherwise the
            // resource string is parsed, and a non-integer value throws.
            GroupHeaderHeight = string.IsNullOrEmpty(GroupTitle) ? 0 : int.Parse(AppResources.FolderSettingGroupHeaderHeight);
            foreach (FolderItemModel f in model)
                this.Add(new FolderItem(parent, f));

        }

    }

    public class FolderItem
    {
        /// <summary>
        /// A weak reference, so list items do not keep the page view model alive.
        /// </summary>
        private readonly WeakReference<MailFolderListPageViewModel> _parent;

        public FolderItemModel Model { get; }
        public IFolder Folder => Model.Folder;
        public string FolderName => Model.FolderName;

        public DelegateCommand DeleteFolderItemCommand { get; }

        private bool _disposed { get; set; }

        public FolderItem(MailFolderListPageViewModel parent, FolderItemModel model)
        {
            _parent = new WeakReference<MailFolderListPageViewModel>(parent);
            Model = model;
            DeleteFolderItemCommand = new DelegateCommand(DeleteFolderItem);
        }

        /// <summary>
        /// Passes this item's folder to the page's DeleteFolderAsync through the weak reference.
        /// </summary>
        private void DeleteFolderItem()
        {
            _parent.Use(async p => 
            {
                await p.DeleteFolderAsync(Folder);
            });
        }
           
    }
}
