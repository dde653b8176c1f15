/*
 * Holds a group of folder items and removes itself from its parent page model's FolderGroups as
 * soon as a change to the group leaves it empty. The parent is held only through a weak reference,
 * so the group does not keep the page model alive. The change subscription lives in a disposable
 * bag that Dispose releases before disposing the base collection.
 */
using System;
using Reactive.Bindings;
using BelriVo.Core.UI.Extensions;
using Reactive.Bindings.Extensions;
using System.Reactive.Disposables;

namespace BelriVo.Core.UI.Models
{
    public class FolderItemGroupModel : ReactiveCollection<FolderItemModel>
    {
        public string GroupTitle { get; }
        private WeakReference<MailFolderListPageModel> _parent;

        private CompositeDisposable _disposable = new CompositeDisposable();

        public FolderItemGroupModel(MailFolderListPageModel parent, string groupTitle = "")
        {
            _parent = new WeakReference<MailFolderListPageModel>(parent);
            GroupTitle = groupTitle;
            // Runs on every change, Clear included, so emptying the group by removing items or by
            // Clear detaches it from the parent.
            this.ToCollectionChanged().Subscribe(a => {
                if (this.Count == 0)
                {
                    _parent.Use(model => model?.FolderGroups.Remove(this));
                }
            }).AddTo(_disposable);
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Ends the collection-changed subscription so that later changes no longer
                    // touch the parent.
                    _disposable.Dispose();
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public new void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            base.Dispose();
        }
        #endregion
    }
}
