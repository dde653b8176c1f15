/*
 * Extends a tag entry so that tapping an address tag opens a detail popup in the nearest
 * AbsolutePopupLayout ancestor, and keeps the typed text in a two-way bindable property. A tag tap
 * builds a view from ItemPopupTemplate, binds it to the tapped item and places it at the point
 * reported by the child view that claims the item. The view watches whichever collection is in
 * TagItems and closes the popup when that collection changes. With no popup layout above it, tag
 * taps get the base class behavior.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using DLToolkit.Forms.Controls;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class AddressEntryView : TagEntryView
    {
        public static readonly BindableProperty ItemPopupTemplateProperty = BindableProperty.Create(nameof(ItemPopupTemplate), typeof(DataTemplate), typeof(AddressEntryView));
        /// <summary>
        /// Two-way, so typed text flows back to a bound source, and a value set from the source is
        /// written into the inner ComposerEntry by OnPropertyChanged.
        /// </summary>
        public static BindableProperty TagEntryTextProperty = BindableProperty.Create("TagEntryText", typeof(string), typeof(AddressEntryView), string.Empty, BindingMode.TwoWay);

        public DataTemplate ItemPopupTemplate
        {
            get { return (DataTemplate)GetValue(ItemPopupTemplateProperty); }
            set { SetValue(ItemPopupTemplateProperty, value); }
        }

        public string TagEntryText
        {
            get { return (string)GetValue(TagEntryTextProperty); }
            set { SetValue(TagEntryTextProperty, value); }
        }

        const string Space = " ";

        public AddressEntryView()
        {
            this.PropertyChanging += AddressEntryViewPropertyChanging;
            this.PropertyChanged += AddressEntryViewPropertyChanged;
            // A tap anywhere on the view moves focus into its inner entry, if one is found.
            this.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var innerEntry = this.FindEntry();
                    innerEntry?.Focus();
                })
            });
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            var innerEntry = this.FindEntry();
            // Only a ComposerEntry receives the text; other entry types are left as they are.
            if (innerEntry != null && innerEntry is ComposerEntry && propertyName == TagEntryTextProperty.PropertyName)
            {
                ((ComposerEntry)innerEntry).Text = TagEntryText;
            }
        }

        protected override void PerformTagTap(View view, object item)
        {
            var popupLayout = FindPopupLayout();
            if (popupLayout == null)
            {
                base.PerformTagTap(view, item);
                return;
            }

            ShowItemDetailPopup(popupLayout, item);
        }

        AbsolutePopupLayout FindPopupLayout()
        {
            Element ancestor = this.Parent;
            // Walks up the parent chain and returns null when no AbsolutePopupLayout encloses this
            // view.
            while (!(ancestor is AbsolutePopupLayout) && ancestor != null)
            {
                ancestor = ancestor.Parent;
            }
            return ancestor as AbsolutePopupLayout;
        }

        async void ShowItemDetailPopup(AbsolutePopupLayout popupLayout, object item)
        {
            var popupTemplate = ItemPopupTemplate;
            if (popupTemplate == null)
            {
                // Without a template the tap shows nothing.
                return;
            }

            View popup = (View)popupTemplate.CreateContent();
            popup.BindingContext = item;

            // laggy move
            await Task.Delay(100);
            popupLayout.ShowPopup(popup, GetPopupLocationFromItem(item));
        }

        void AddressEntryViewPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            // Paired with the PropertyChanged handler: the old collection is unhooked before
            // TagItems is replaced and the new one is hooked after, so only the current collection
            // can close the popup.
            if (e.PropertyName == TagItemsProperty.PropertyName)
            {
                if (TagItems is System.Collections.Specialized.INotifyCollectionChanged collection)
                {
                    collection.CollectionChanged -= TagItemsCollectionChanged;
                }
            }
        }

        void AddressEntryViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TagItemsProperty.PropertyName)
            {
                if (TagItems is System.Collections.Specialized.INotifyCollectionChanged collection)
                {
                    collection.CollectionChanged += TagItemsCollectionChanged;
                }
            }
        }

        void TagItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            FindPopupLayout()?.DismissPopup();
        }

        protected override async void TagEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            base.TagEntryTextChanged(sender, e);

            // Text that contains a space is not copied to TagEntryText; instead the entry is
            // unfocused and refocused after 100 ms.
            if (e.NewTextValue?.Contains(Space) == true)
            {
                var element = sender as Entry;
                element?.Unfocus();
                await Task.Delay(100); // delay to workaround crashing with keyboard key events
                element?.Focus();
            }
            else if (e.NewTextValue != e.OldTextValue)
            {
                this.TagEntryText = e.NewTextValue;
            }

        }

        Point GetPopupLocationFromItem(object item)
        {
            // Asks each child that implements IAddressEntryView whether it owns the item and uses
            // the first match's position; a null item or no match gives (0, 0).
            if (item != null)
            {
                foreach (var child in this.Children)
                {
                    if (child is IAddressEntryView entryView && entryView.IsRequestPopup(item))
                    {
                        return entryView.GetLocationInAncestor();
                    }
                }
            }
            return new Point();
        }
    }
}
