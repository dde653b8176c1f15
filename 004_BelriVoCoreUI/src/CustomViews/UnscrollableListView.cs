/*
 * A list view that requests the combined height of its rows. With uneven rows, it measures each
 * cell's view with unlimited height and sums the results. It measures again whenever a row view's
 * measure or the items collection changes. It also relays the bound mail detail view model's
 * reload event through ReloadDataEvent.
 */
using System;
using System.Collections.Specialized;
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class UnscrollableListView : CustomListView
    {
        public delegate void ReloadDataEventHandler();
        public event ReloadDataEventHandler ReloadDataEvent;

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            if (!HasUnevenRows)
            {
                // With even rows, the base measure is used but given unlimited height.
                return base.OnMeasure(widthConstraint, double.PositiveInfinity);
            }

            double height = 0;

            foreach (Cell item in TemplatedItems)
            {
                View view = (item as ViewCell)?.View;
                if (view != null)
                {
                    // Removing before adding keeps one subscription per row view across repeated
                    // measures.
                    view.MeasureInvalidated -= OnItemMeasureInvalidated;
                    view.MeasureInvalidated += OnItemMeasureInvalidated;
                    var request = view.Measure(widthConstraint, double.PositiveInfinity, MeasureFlags.IncludeMargins);
                    // Each row adds 1 unit for a visible separator. Three rows of 44 give 135, or
                    // 132 with no separators.
                    int sep = SeparatorVisibility == SeparatorVisibility.None ? 0 : 1;
                    height += request.Request.Height + sep;
                }
            }

            var size = new Size(widthConstraint, height);
            return new SizeRequest(new Size(widthConstraint, height), size);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "ItemsSource")
            {
                if (ItemsSource is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)ItemsSource).CollectionChanged += OnItemsSourceItemChanged;
                }

                IMailDetailPageViewModel viewModel = BindingContext as IMailDetailPageViewModel;
                if (viewModel != null)
                {
                    // Removed and then added so that repeated ItemsSource changes leave a single
                    // subscription to the view model.
                    viewModel.ReloadDetailItemsEvent -= ReloadData;
                    viewModel.ReloadDetailItemsEvent += ReloadData;
                }
            }
        }

        /// <summary>
        /// A row that changes size makes the whole list measure again, so its requested height
        /// follows its content.
        /// </summary>
        private void OnItemMeasureInvalidated(object sender, EventArgs e)
        {
            InvalidateMeasure();
        }

        private void OnItemsSourceItemChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateMeasure();
        }

        internal void ReloadData()
        {
            ReloadDataEvent?.Invoke();
        }
    }
}
