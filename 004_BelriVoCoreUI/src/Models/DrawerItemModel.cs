/*
 * Holds one drawer entry as reactive properties that a view can bind to. Create copies a
 * DrawerItemInfo into those properties and then adds each of them to one CompositeDisposable.
 * Dispose then tears them all down together. The finalizer calls Dispose(false), which skips that
 * teardown. GroupId is a plain property, so changing it raises no change notification.
 */
using System;

namespace BelriVo.Core.UI.Models
{
    using System;
    using System.Reactive.Disposables;
    using Reactive.Bindings;
    using Reactive.Bindings.Extensions;

    /// <summary>
    /// Drawer item model.
    /// </summary>
    public class DrawerItemModel : IDisposable
    {
        private const string LogTag = nameof(DrawerItemModel);

        /// <summary>
        /// Group Id
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// Create.
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="info">Info.</param>
        public static DrawerItemModel Create(DrawerItemInfo info)
        {
            // Nested initializers such as Id = { Value = info.Id } set Value on the property
            // instance already made by the field initializer instead of replacing it. The
            // instances registered below are therefore the ones the view binds to.
            var model = new DrawerItemModel()
            {
                GroupId = info.GroupId,
                Id =
                {
                    Value = info.Id,
                },
                Icon =
                {
                    Value = info.Icon,
                },
                Title =
                {
                    Value = info.Title,
                },
                Description =
                {
                    Value = info.Description,
                },
                Value =
                {
                    Value = info.Value,
                },
                NotificationCount =
                {
                    Value = info.NotificationCount,
                },
            };

            // Registration happens only in Create. A model built with new, or a property replaced
            // later through its public setter, is not tracked by _disposable.
            model.Id.AddTo(model._disposable);
            model.Icon.AddTo(model._disposable);
            model.Title.AddTo(model._disposable);
            model.Description.AddTo(model._disposable);
            model.Value.AddTo(model._disposable);
            model.NotificationCount.AddTo(model._disposable);
            return model;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path disposes the properties. When called from the finalizer with
        /// disposing false, nothing is touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _disposable.Dispose();
                _disposable.Clear();
            }
        }

        ~DrawerItemModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public ReactiveProperty<string> Id { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        public ReactiveProperty<string> Icon { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public ReactiveProperty<string> Title { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public ReactiveProperty<string> Description { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public ReactiveProperty<string> Value { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Gets or sets the notification count.
        /// </summary>
        public ReactiveProperty<int> NotificationCount { get; set; } = new ReactiveProperty<int>();

        /// <summary>
        /// Owns the six reactive properties registered in Create.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
    }
}
