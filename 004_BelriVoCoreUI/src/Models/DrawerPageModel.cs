using BelriVo.Core.DataStore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Drawer page model.
    /// </summary>
    public class DrawerPageModel : IDrawerPageModel
    {
        private const string LogTag = nameof(DrawerPageModel);

        private bool _disposed;

        /// <summary>
        /// Drawer item provider.
        /// </summary>
        protected IDrawerItemProvider DrawerItemProvider { get; }

        /// <summary>
        /// Common data store.
        /// </summary>
        protected CommonDataStore DataStore { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawerPageModel"/> class.
        /// </summary>
        public DrawerPageModel()
            : this(new CommonDataStore(), new DrawerItemProvider())
        {
        }

        /// <summary>
        /// Gets drawer items.
        /// </summary>
        /// <value>The drawer items.</value>
        public ObservableCollection<DrawerItemGroupModel> DrawerItems { get; }
            = new ObservableCollection<DrawerItemGroupModel>();

        /// <summary>
        /// The disposable.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawerPageModel"/> class.
        /// </summary>
        /// <param name="dataStore">Common datastore.</param>
        /// <param name="drawerItemProvider">drawer item provider.</param>
        protected internal DrawerPageModel(CommonDataStore dataStore, IDrawerItemProvider drawerItemProvider)
        {
            this.DataStore = dataStore;
            this.DrawerItemProvider = drawerItemProvider;
        }

        /// <summary>
        /// Initializes the drawer items.
        /// </summary>
        /// <returns>The Initializeasync.</returns>
        public virtual Task InitializeAsync()
        {
            // Initial groups are appended in the order the provider returns them.
            this.AddDrawerItemGroup(this.DrawerItemProvider.GetInitialDrawerItemGroups());
            return Task.CompletedTask;
        }

        /// <summary>
        /// <see cref="IDrawerPageModel.OnPresentedChanged(bool)" />.
        /// </summary>
        /// <param name="isPresented">If set to <c>true</c> is presented.</param>
        public virtual void OnPresentedChanged(bool isPresented)
        {
        }

        public void AddDrawerItemGroup(DrawerItemGroupInfo[] groups)
        {
            // A null array adds nothing, and no exception is thrown.
            if (groups == null)
            {
                return;
            }

            foreach (var group in groups)
            {
                this.AddDrawerItemGroup(group);
            }
        }

        /// <summary>
        /// Adds the drawer item group.
        /// </summary>
        /// <param name="group">Group.</param>
        /// <param name="index">group index.</param>
        public virtual void AddDrawerItemGroup(DrawerItemGroupInfo group, int index = -1)
        {
            // Null groups and groups with no items are skipped, so an empty group is never
            // inserted.
            if (group == null || group.Items?.Any() != true)
            {
                return;
            }

            var groupModel = DrawerItemGroupModel.Create(group);
            foreach (var item in group.Items)
            {
                groupModel.Add(DrawerItemModel.Create(item));
            }

            // -1 means append. With three groups, -1 becomes 3. Any other value goes straight to
            // Insert, which throws ArgumentOutOfRangeException if it is below zero or above Count.
            if (index == -1)
            {
                index = this.DrawerItems.Count;
            }

            this.DrawerItems.Insert(index, groupModel);
        }

        /// <summary>
        /// Removes the drawer item group.
        /// </summary>
        /// <param name="groupId">Group identifier.</param>
        public void RemoveDrawerItemGroup(string groupId)
        {
            // The matches are copied to an array first because removing items while enumerating
            // the collection would throw. Every group with this id is removed, not just the first.
            foreach (var groupModel in this.DrawerItems.Where(arg => arg.GroupId == groupId).ToArray())
            {
                this.DrawerItems.Remove(groupModel);
            }
        }

        public void RefreshDrawerItemGroup(string groupId)
        {
            // The position is taken before removal so the refreshed group goes back in the same
            // place. If no group matches, IndexOf(null) gives -1 and the new group is appended.
            var index = DrawerItems.IndexOf(DrawerItems.FirstOrDefault(arg => arg.GroupId == groupId));
            this.RemoveDrawerItemGroup(groupId);
            // If the provider returns null or a group with no items, the old group stays removed.
            this.AddDrawerItemGroup(this.DrawerItemProvider.GetDrawerItemGroup(groupId), index);
        }

        /// <summary>
        /// Updates the notification count.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="count">Count.</param>
        public virtual void UpdateNotificationCount(string id, int count)
        {
            // An id that matches no item is ignored.
            var stamp = this.FindDrawerItemModel(id);

            if (stamp != null)
            {
                stamp.NotificationCount.Value = count;
            }
        }

        /// <summary>
        /// Reloads the drawer items.
        /// </summary>
        public virtual Task ReloadDrawerItems()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Distributes the messages async.
        /// </summary>
        /// <returns>The messages async.</returns>
        /// <param name="cancellationToken">Cancellation token.</param>
        public virtual Task DistributeMessagesAsync(CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Finds the drawer item model.
        /// </summary>
        /// <returns>The drawer item model.</returns>
        /// <param name="id">Identifier.</param>
        public DrawerItemModel FindDrawerItemModel(string id)
        {
            foreach (var g in this.DrawerItems)
            {
                // A null id throws here. Items whose Id value is null never match. The first match
                // wins, searching groups in display order.
                var item = g.FirstOrDefault(arg => id.Equals(arg.Id?.Value));
                if (item != null)
                {
                    return item;
                }
            }

            return null;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;
            // Groups are disposed only on an explicit Dispose call, not when the finalizer runs.
            if (disposing)
            {
                this._disposable.Dispose();
                foreach (var item in DrawerItems)
                {
                    item.Dispose();
                }
            }
        }

        ~DrawerPageModel()
        {
            Dispose(false);
        }
    }
}
