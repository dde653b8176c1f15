/*
 * Extends the Xamarin.Forms ListView so that row selection is off by default and adds bindable
 * flags that report scroll and visibility state outward. While IsSelectable is false, a static
 * handler on ItemSelected sets SelectedItem back to null, so a selection never stays; turning
 * IsSelectable on removes that handler. Both constructors call Initialize, which applies the
 * starting IsSelectable value because the change callback does not run for a default.
 */
using System.Reflection;
using BelriVo.Core.Logging;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// CustomListview.
    /// </summary>
    public class CustomListView : ListView
    {
        public static readonly BindableProperty IsSelectableProperty =
                BindableProperty.Create(
                    nameof(IsSelectable), typeof(bool), typeof(CustomListView),
                    defaultValue: false,
                    defaultBindingMode: BindingMode.OneWay,
                    propertyChanged: IsSelectablePropertyChanged
        );

        /// <summary>
        /// OneWayToSource: values set on the view are pushed to the bound source, so these flags
        /// report state out rather than take it in; this class never sets them itself.
        /// </summary>
        public static readonly BindableProperty IsTouchScrollingProperty =
                    BindableProperty.Create(
                        nameof(IsTouchScrolling), typeof(bool), typeof(CustomListView), defaultValue: false,
                        defaultBindingMode: BindingMode.OneWayToSource
        );

        public static readonly BindableProperty IsScrollingProperty =
                    BindableProperty.Create(
                        nameof(IsScrolling), typeof(bool), typeof(CustomListView), defaultValue: false,
                        defaultBindingMode: BindingMode.OneWayToSource
        );

        public static readonly BindableProperty IsLastItemVisibleProperty =
					BindableProperty.Create(
						nameof(IsLastItemVisible), typeof(bool), typeof(CustomListView), defaultValue: false,
						defaultBindingMode: BindingMode.OneWayToSource
        );

        public bool IsSelectable
        {
            get => (bool)GetValue(IsSelectableProperty);
            set => SetValue(IsSelectableProperty, value);
        }

        public bool IsTouchScrolling
        {
            get => (bool)GetValue(IsTouchScrollingProperty);
            set => SetValue(IsTouchScrollingProperty, value);
        }

        public bool IsScrolling
        {
            get => (bool)GetValue(IsScrollingProperty);
            set => SetValue(IsScrollingProperty, value);
        }

        public bool IsLastItemVisible
        {
            get => (bool)GetValue(IsLastItemVisibleProperty);
            set
            {
                // A TargetInvocationException raised while storing the value is logged under the
                // class name and not rethrown; any other exception type still reaches the caller.
                try
                {
                    SetValue(IsLastItemVisibleProperty, value);
                }
                catch (TargetInvocationException e)
                {
                    Logging.Logging.Error(nameof(CustomListView), e.ToString());
                }
            }
        }

        /// <summary>
        /// newValue true unsubscribes the clearing handler, false subscribes it; removing a handler
        /// that was never added does nothing, so switching on first is harmless.
        /// </summary>
        static void IsSelectablePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var listView = bindable as CustomListView;
            if (listView != null)
            {
                if ((bool)newValue)
                {
                    listView.ItemSelected -= OnItemSelected;
                }
                else
                {
                    listView.ItemSelected += OnItemSelected;
                }
            }
        }

        /// <summary>
        /// Static and shared by every list, so -= can match and remove it; it undoes the selection
        /// by setting it back to null.
        /// </summary>
        static void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        public CustomListView() : base()
        {
            Initialize();
        }

        public CustomListView(ListViewCachingStrategy strategy) : base(strategy)
        {
            Initialize();
        }

        /// <summary>
        /// Passes null as the old value and the current IsSelectable, which is false unless already
        /// changed, so a new list starts with the clearing handler attached.
        /// </summary>
        public void Initialize()
        {
            IsSelectablePropertyChanged(this, null, IsSelectable);
        }
    }
}
