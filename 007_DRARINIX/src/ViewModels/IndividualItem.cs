/*
 * Wraps one model entry for display in the individual notification list, exposing its Id, its
 * Address and a delete command. The command forwards to the parent view model's DeleteItem, which
 * asks for confirmation and then has the model delete the entry.
 */
using DRARINIX.Models;
using Prism.Commands;
using System;

namespace DRARINIX.ViewModels
{
    public class IndividualItem : IDisposable
    {
        #region Binding properties
        public IndividualItemModel Model { get; }
        /// <summary>
        /// Id and Address read through to Model on each access instead of holding their own copies.
        /// </summary>
        public string Id => Model.Id;
        public string Address => Model.Address;
        public DelegateCommand DeleteItemCommand { get; }
        #endregion

        #region Internal valiables
        /// <summary>
        /// Set by the constructor; the settings view model passes itself when it wraps each model
        /// entry.
        /// </summary>
        internal DrarinixIndividualNotificationSettingPageViewModel _parent;
        #endregion

        #region Private variables
        private bool _disposed { get; set; } = false;
        #endregion

        #region Constructor
        public IndividualItem(DrarinixIndividualNotificationSettingPageViewModel parent, IndividualItemModel model)
        {
            _parent = parent;
            Model = model;

            DeleteItemCommand = new DelegateCommand(DeleteItem);
        }
        #endregion

        #region Internal methods
        internal void DeleteItem()
        {
            // Passes the wrapper itself, so the parent can reach the wrapped model entry.
            _parent.DeleteItem(this);
        }
        #endregion

        #region Implementation IDisposable
        /// <summary>
        /// Call when DI container is released
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The item holds no resources of its own, so disposing only marks it as disposed.
            if (_disposed) return;
            _disposed = true;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~IndividualItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
