/*
 * Wraps a `DrawerItemModel` as one drawer entry, exposing its group id and the model's reactive
 * properties for binding. `Create` is the factory that sets `Model`. Disposing releases the
 * collected properties and the model, then clears the reference, so the getters must not be read
 * afterwards.
 */
using System;
using System.Reactive.Disposables;
using BelriVo.Core.UI.Models;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.ViewModels
{
    public class DrawerItem : IDisposable
    {
        #region " IDisposable Support "

        private bool _disposed;
        #endregion

        public DrawerItemModel Model { get; set; }

        public string GroupId => Model.GroupId;

        /// <summary>
        /// Each getter adds the model's property to `_disposable` on every read, so every property
        /// that was read gets disposed when this item is disposed.
        /// </summary>
        public ReactiveProperty<string> Id => Model.Id.AddTo(_disposable);

        public ReactiveProperty<string> Icon => Model.Icon.AddTo(_disposable);

        public ReactiveProperty<string> Title => Model.Title.AddTo(_disposable);

        public ReactiveProperty<string> Description => Model.Description.AddTo(_disposable);

        public ReactiveProperty<string> Value => Model.Value.AddTo(_disposable);

        public ReactiveProperty<int> NotificationCount => Model.NotificationCount.AddTo(_disposable);

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public static DrawerItem Create(DrawerItemModel model)
        {
            return new DrawerItem
            {
                Model = model
            };
        }


        #region " IDisposable Support "

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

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
                // After disposal the composite is emptied as well.
                _disposable.Clear();

                Model.Dispose();
                // With `Model` null, `GroupId` and the property getters throw
                // `NullReferenceException`.
                Model = null;
            }
        }

        ~DrawerItem()
        {
            // The finalizer path only sets the flag.
            Dispose(false);
        }
        #endregion
    }
}
