/*
 * Base type for rows on a folder settings page. Each row keeps its FolderSettingsItemType and owns
 * a CompositeDisposable, which subclasses fill with their own subscriptions.
 */
using System;
using System.Reactive.Disposables;
using BelriVo.Core.UI.Services;
using Reactive.Bindings;

namespace BelriVo.Core.UI.ViewModels
{
    public abstract class FolderSettingsItem : IDisposable
    {
        private bool _disposed = false;
        public FolderSettingsItemType Type { get;  }
        /// <summary>
        /// Released only by Dispose(true), so subclasses can rely on this to tear down whatever
        /// they add to it.
        /// </summary>
        protected readonly CompositeDisposable Disposable = new CompositeDisposable();

        protected FolderSettingsItem(FolderSettingsItemType type)
        {
            this.Type = type;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed guard makes repeat calls do nothing. The finalizer passes false, which
        /// skips the managed container.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
            this._disposed = true;

            if (disposing)
            {
                this.Disposable.Dispose();
            }
        }
        ~FolderSettingsItem()
        {
            this.Dispose(false);
        }
    }
}
