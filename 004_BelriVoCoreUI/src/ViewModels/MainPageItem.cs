/*
 * Wraps a MainPageItemModel for display and forwards its icon, title, unread count and link. The
 * item owns the model: disposing the item also disposes the model and everything else added to its
 * composite.
 */
using System;
using System.Reactive.Disposables;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using BelriVo.Core.UI.Models;

namespace BelriVo.Core.UI.ViewModels
{
    public class MainPageItem : IMainPageItem, IDisposable
    {
        #region public properties

        public MainPageItemModel Model { get; }

        public string Icon => Model.Icon;

        public string Title => Model.Title;

        /// <summary>
        /// Each read adds the model's property to _disposable, so its lifetime is tied to this
        /// item.
        /// </summary>
        public ReactiveProperty<int> UnreadCount => Model.UnreadCount.AddTo(_disposable);

        /// <summary>
        /// True only when the model's OneTouchAction is neither null nor empty.
        /// </summary>
        public bool HasLink => !string.IsNullOrEmpty(Link);

        public string Link => Model.OneTouchAction;

        /// <summary>
        /// Copied once at construction, so later changes to the model's flag do not show here.
        /// </summary>
        public bool Archived { get; }

        private bool _disposed { get; set; }

        private CompositeDisposable _disposable { get; } = new CompositeDisposable();

        #endregion

        #region constructor

        public MainPageItem(MainPageItemModel model)
        {
            Model = model;
            _disposable.Add(Model);
            Archived = model.Archived;
        }

        #endregion

        #region IDispose methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// After the first call, repeated calls do nothing. The composite is released only on the
        /// Dispose() path, never from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        #endregion

        #region Finalizer

        ~MainPageItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
