// Stand-in for DLToolkit.Forms.Controls.TagEntryView: not the real library; a wrapping layout of a label,
// one view per tag item (from TagItemTemplate) and the tag entry. Typing a space after some text turns the
// text into a tag through TagValidator; a tap on a tag calls PerformTagTap.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class TagEntryView : Layout<View>
    {
        public static readonly BindableProperty TagItemsProperty = BindableProperty.Create(nameof(TagItems), typeof(IList), typeof(TagEntryView),
            propertyChanged: (b, o, n) => ((TagEntryView)b).OnTagItemsChanged(o as IList, n as IList));

        public static readonly BindableProperty TagItemTemplateProperty = BindableProperty.Create(nameof(TagItemTemplate), typeof(DataTemplate), typeof(TagEntryView),
            propertyChanged: (b, o, n) => ((TagEntryView)b).RebuildChildren());

        public static readonly BindableProperty TagEntryProperty = BindableProperty.Create(nameof(TagEntry), typeof(View), typeof(TagEntryView),
            propertyChanged: (b, o, n) => ((TagEntryView)b).OnTagEntryChanged(o as View));

        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(View), typeof(TagEntryView),
            propertyChanged: (b, o, n) => ((TagEntryView)b).RebuildChildren());

        public static readonly BindableProperty EntryMinimumWidthProperty = BindableProperty.Create(nameof(EntryMinimumWidth), typeof(double), typeof(TagEntryView), 150d,
            propertyChanged: (b, o, n) => ((TagEntryView)b).InvalidateLayout());

        public static readonly BindableProperty TagValidatorProperty = BindableProperty.Create(nameof(TagValidator), typeof(ITagValidator), typeof(TagEntryView));

        const double Spacing = 4;

        public IList TagItems
        {
            get { return (IList)GetValue(TagItemsProperty); }
            set { SetValue(TagItemsProperty, value); }
        }

        public DataTemplate TagItemTemplate
        {
            get { return (DataTemplate)GetValue(TagItemTemplateProperty); }
            set { SetValue(TagItemTemplateProperty, value); }
        }

        public View TagEntry
        {
            get { return (View)GetValue(TagEntryProperty); }
            set { SetValue(TagEntryProperty, value); }
        }

        public View Label
        {
            get { return (View)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public double EntryMinimumWidth
        {
            get { return (double)GetValue(EntryMinimumWidthProperty); }
            set { SetValue(EntryMinimumWidthProperty, value); }
        }

        public ITagValidator TagValidator
        {
            get { return (ITagValidator)GetValue(TagValidatorProperty); }
            set { SetValue(TagValidatorProperty, value); }
        }

        /// <summary>The Entry inside TagEntry (TagEntry itself, or the first Entry among its descendants).</summary>
        public Entry FindEntry() => FindEntry(TagEntry);

        static Entry FindEntry(Element element)
        {
            if (element is Entry entry)
                return entry;
            return element?.LogicalChildren.Select(FindEntry).FirstOrDefault(e => e != null);
        }

        /// <summary>Called when a tag view is tapped; the base does nothing.</summary>
        protected virtual void PerformTagTap(View view, object item)
        {
        }

        /// <summary>Text ending in a space becomes a tag when the validator accepts it; the entry is then cleared.</summary>
        protected virtual void TagEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            if (string.IsNullOrEmpty(text) || !text.EndsWith(" "))
                return;
            var tag = text.Trim();
            var item = tag.Length == 0 ? null : TagValidator?.ValidateAndCreate(tag);
            if (item == null || TagItems == null)
                return;
            TagItems.Add(item);
            if (sender is Entry entry)
                entry.Text = string.Empty;
        }

        void OnTagEntryChanged(View oldEntry)
        {
            var old = FindEntry(oldEntry);
            if (old != null)
                old.TextChanged -= OnEntryTextChanged;
            var entry = FindEntry();
            if (entry != null)
                entry.TextChanged += OnEntryTextChanged;
            RebuildChildren();
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e) => TagEntryTextChanged(sender, e);

        void OnTagItemsChanged(IList oldItems, IList newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnTagItemsCollectionChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnTagItemsCollectionChanged;
            RebuildChildren();
        }

        void OnTagItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RebuildChildren();

        void RebuildChildren()
        {
            Children.Clear();
            if (Label != null)
                Children.Add(Label);
            if (TagItems != null && TagItemTemplate != null)
            {
                foreach (var item in TagItems)
                {
                    var template = TagItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : TagItemTemplate;
                    var view = (View)template.CreateContent();
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => PerformTagTap(view, item);
                    view.GestureRecognizers.Add(tap);
                    Children.Add(view);
                }
            }
            if (TagEntry != null)
                Children.Add(TagEntry);
        }

        // Children flow left to right and wrap; the entry takes the rest of its row, or a new row when
        // less than EntryMinimumWidth is left.
        Size Arrange(double width, bool place, double x0 = 0, double y0 = 0)
        {
            double x = 0, y = 0, rowHeight = 0, widest = 0;
            foreach (var child in Children.Where(c => c.IsVisible))
            {
                var isEntry = child == TagEntry;
                var size = child.Measure(width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
                var childWidth = isEntry ? Math.Max(EntryMinimumWidth, size.Width) : size.Width;
                if (x > 0 && x + childWidth > width)
                {
                    x = 0;
                    y += rowHeight + Spacing;
                    rowHeight = 0;
                }
                if (isEntry && !double.IsInfinity(width))
                    childWidth = width - x;
                if (place)
                    LayoutChildIntoBoundingRegion(child, new Rectangle(x0 + x, y0 + y, childWidth, size.Height));
                x += childWidth + Spacing;
                rowHeight = Math.Max(rowHeight, size.Height);
                widest = Math.Max(widest, x - Spacing);
            }
            return new Size(widest, y + rowHeight);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint) =>
            new SizeRequest(Arrange(widthConstraint, false));

        protected override void LayoutChildren(double x, double y, double width, double height) =>
            Arrange(width, true, x, y);
    }
}
