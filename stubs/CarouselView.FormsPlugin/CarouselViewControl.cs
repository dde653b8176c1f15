// Stand-in for CarouselView.FormsPlugin.Abstractions (CarouselViewControl): not the real library; shows the
// item at Position through ItemTemplate, one page at a time; a swipe along Orientation moves to the next or
// previous item and updates Position; inserts and removes before the item shown keep it shown. A control the Android part's
// renderer shows (in its ViewPager) is left to it: the Forms part then shows nothing and takes no swipes.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

[assembly: InternalsVisibleTo("CarouselView.FormsPlugin.Android")]

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical,
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl),
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnItemsSourceChanged(o, n));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl),
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition(true));

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition());

        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(CarouselViewOrientation), typeof(CarouselViewControl), CarouselViewOrientation.Horizontal,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).UpdateSwipes());

        public static readonly BindableProperty InterPageSpacingProperty = BindableProperty.Create(nameof(InterPageSpacing), typeof(int), typeof(CarouselViewControl), 0);

        public static readonly BindableProperty ShowArrowsProperty = BindableProperty.Create(nameof(ShowArrows), typeof(bool), typeof(CarouselViewControl), false);

        object _shownItem;
        bool _rendered;

        public CarouselViewControl()
        {
            UpdateSwipes();
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public CarouselViewOrientation Orientation
        {
            get { return (CarouselViewOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public int InterPageSpacing
        {
            get { return (int)GetValue(InterPageSpacingProperty); }
            set { SetValue(InterPageSpacingProperty, value); }
        }

        public bool ShowArrows
        {
            get { return (bool)GetValue(ShowArrowsProperty); }
            set { SetValue(ShowArrowsProperty, value); }
        }

        /// <summary>Set by the Android part's renderer that shows this control.</summary>
        internal bool Rendered
        {
            get { return _rendered; }
            set { _rendered = value; UpdateSwipes(); ShowPosition(true); }
        }

        void OnItemsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            ShowPosition();
        }

        /// <summary>As Android's ViewPager: the item shown stays shown when items are inserted or removed before it
        /// (Position follows it).</summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_rendered)
                return;
            var index = _shownItem == null ? -1 : ItemsSource.Cast<object>().ToList().FindIndex(item => ReferenceEquals(item, _shownItem));
            if (index >= 0 && index != Position)
                Position = index;
            else
                ShowPosition();
        }

        void ShowPosition(bool templateChanged = false)
        {
            var items = ItemsSource?.Cast<object>().ToList();
            var item = items != null && Position >= 0 && Position < items.Count ? items[Position] : null;
            if (!templateChanged && item != null && ReferenceEquals(item, _shownItem) && Content != null)
                return;
            _shownItem = item;
            if (item == null || ItemTemplate == null || _rendered)
            {
                Content = null;
                return;
            }
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = template.CreateContent() as View;
            if (view != null)
                view.BindingContext = item;
            Content = view;
        }

        void UpdateSwipes()
        {
            GestureRecognizers.Clear();
            if (_rendered)
                return;
            var horizontal = Orientation == CarouselViewOrientation.Horizontal;
            AddSwipe(horizontal ? SwipeDirection.Left : SwipeDirection.Up, 1);
            AddSwipe(horizontal ? SwipeDirection.Right : SwipeDirection.Down, -1);
        }

        void AddSwipe(SwipeDirection direction, int step)
        {
            var swipe = new SwipeGestureRecognizer { Direction = direction };
            swipe.Swiped += (s, e) =>
            {
                var count = ItemsSource?.Cast<object>().Count() ?? 0;
                var next = Position + step;
                if (next >= 0 && next < count)
                    Position = next;
            };
            GestureRecognizers.Add(swipe);
        }
    }
}
