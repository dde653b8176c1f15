// Stand-in for CarouselView.FormsPlugin.Android: not the real library. Its page tag, and the plugin's Android renderer in the
// namespace of 003's own copy of it (BelriVo.Core.Droid.CarouselView.FormsPlugin.Android), which 003's CustomCarouselViewRenderer
// derives from: it shows a CarouselViewControl in a ViewPager whose pages come from the adapter CreateAdapter hands back, and keeps
// the pager and the control's Position together (the Forms part then shows nothing itself).
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.ViewPager.Widget;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Tag = CarouselView.FormsPlugin.Android.Tag;

namespace CarouselView.FormsPlugin.Android
{
    /// <summary>What a carousel page's native view carries: the item it shows.</summary>
    public class Tag : Java.Lang.Object
    {
        public object BindingContext { get; set; }
    }
}

namespace BelriVo.Core.Droid.CarouselView.FormsPlugin.Android
{
    public class CarouselViewRenderer : ViewRenderer<CarouselViewControl, ViewPager>
    {
        protected bool _disposed;
        private INotifyCollectionChanged _items;

        public CarouselViewRenderer(Context context) : base(context) { }

        /// <summary>The plugin's start call: keeps the plugin in the program; nothing more is needed here.</summary>
        public static void Init() { }

        protected virtual void InitViewPager(ViewPager viewPager) { }

        protected virtual void OnPageScrollStateChanged(object sender, ViewPager.PageScrollStateChangedEventArgs e) { }

        protected virtual PagerAdapter CreateAdapter() => new PageAdapter(Element);

        protected override void OnElementChanged(ElementChangedEventArgs<CarouselViewControl> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null || Control != null)
                return;
            e.NewElement.Rendered = true;
            var viewPager = new ViewPager(Context);
            InitViewPager(viewPager);
            viewPager.Adapter = CreateAdapter();
            viewPager.SetCurrentItem(Element.Position, false);
            viewPager.PageSelected += (s, a) => Element.Position = a.Position;
            viewPager.PageScrollStateChanged += OnPageScrollStateChanged;
            SetNativeControl(viewPager);
            WatchItems(Element.ItemsSource);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null)
                return;
            if (e.PropertyName == CarouselViewControl.PositionProperty.PropertyName)
                Control.SetCurrentItem(Element.Position, false);
            else if (e.PropertyName == CarouselViewControl.ItemsSourceProperty.PropertyName)
            {
                WatchItems(Element.ItemsSource);
                Control.Adapter.NotifyDataSetChanged();
            }
        }

        private void WatchItems(IEnumerable items)
        {
            if (_items != null)
                _items.CollectionChanged -= OnItemsChanged;
            _items = items as INotifyCollectionChanged;
            if (_items != null)
                _items.CollectionChanged += OnItemsChanged;
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Control?.Adapter?.NotifyDataSetChanged();

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                WatchItems(null);
                var adapter = Control?.Adapter;
                if (Control != null)
                    Control.Adapter = null;
                adapter?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>The pages: for each item, its template's view bound to it, in its renderer, tagged with the item.</summary>
        public class PageAdapter : PagerAdapter
        {
            private readonly CarouselViewControl _element;

            public PageAdapter(CarouselViewControl element) { _element = element; }

            public IEnumerable<object> Source => _element.ItemsSource?.Cast<object>();

            public override int Count => Source?.Count() ?? 0;

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                var item = Source.ElementAt(position);
                var template = _element.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, _element) : _element.ItemTemplate;
                var view = (Xamarin.Forms.View)template.CreateContent();
                view.BindingContext = item;
                var page = (global::Android.Views.View)Platform.CreateRendererWithContext(view, container.Context);
                page.Tag = new Tag { BindingContext = item };
                container.AddView(page);
                return page;
            }

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => container.RemoveView((global::Android.Views.View)@object);

            public override int GetItemPosition(Java.Lang.Object @object)
            {
                var item = (((global::Android.Views.View)@object).Tag as Tag)?.BindingContext;
                var index = Source?.ToList().FindIndex(i => ReferenceEquals(i, item)) ?? -1;
                return index < 0 ? PositionNone : index;
            }
        }
    }
}
