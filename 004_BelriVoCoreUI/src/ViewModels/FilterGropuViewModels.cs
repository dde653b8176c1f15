/*
 * Wraps the filter list's model groups for display. Each FilterGroup copies a
 * FilterItemGroupModel's title and header height and holds one FilterItem per model item. Each
 * FilterItem exposes its FilterItemModel's filter, name and editable flag to bindings, and keeps
 * only a weak link to the list page view model, to which its delete command hands the filter.
 * Disposing a FilterItem disposes its model.
 */
using System;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI.Models;
using System.Reactive.Linq;
using Prism.Navigation;
using Prism.Commands;
using Xamarin.Forms;
using BelriVo.Core.UI.Extensions;

namespace BelriVo.Core.UI.ViewModels
{
    public class FilterGroup : ReactiveCollection<FilterItem>
    {
        internal FilterItemGroupModel Model { get; }
        public string GroupTitle { get; set; }
        public int GroupHeaderHeight { get; set; }

        /// <summary>
        /// Title and header height are copied once, so later changes on the model do not show here.
        /// Items present now are wrapped in order; later item changes are applied by the list page
        /// view model.
        /// </summary>
        public FilterGroup(MailFilterListPageViewModel parent, FilterItemGroupModel model) : base()
        {
            this.Model = model;
            this.GroupTitle = model.GroupTitle;
            this.GroupHeaderHeight = model.GroupHeaderHeight;
            foreach (var filterItem in model)
            {
                this.Add(new FilterItem(parent, filterItem));
            }
        }
    }

    public class FilterItem : IDisposable
    {
        public FilterItemModel Model {get; set;}

        public IFilter Filter 
        {
            get { return this.Model.Filter; }
        }
        public string FilterName
        {
            get { return this.Model.FilterName; }
        }

        public bool Editable
        {
            get { return this.Model.Editable; }
        }

        public DelegateCommand DeleteFilterItemCommand { get; set; }

        private bool _disposed{ get; set; } = false;
        /// <summary>
        /// Weak, so a row held by the view does not keep the list page view model alive.
        /// </summary>
        private WeakReference<MailFilterListPageViewModel> _parent
            = new WeakReference<MailFilterListPageViewModel>(null);
        public FilterItem(MailFilterListPageViewModel viewModel, FilterItemModel itemModel)
        {
            this._parent.SetTarget(viewModel);
            this.Model = itemModel;
            this.DeleteFilterItemCommand = new DelegateCommand(DeleteFilterItem);
        }
        
        /// <summary>
        /// The parent's DeleteFilterItem does the confirmation and deletion; it is reached through
        /// the weak reference's Use extension.
        /// </summary>
        internal void DeleteFilterItem()
        {
            _parent.Use((p) => 
            {
                p.DeleteFilterItem(Filter);
            });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by _disposed, so repeated calls do nothing. The model is disposed only on an
        /// explicit Dispose, not from the finalizer.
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
                Model.Dispose();
            }
        }

        ~FilterItem()
        {
            Dispose(false);
        }
    }
}
