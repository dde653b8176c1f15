using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using BelriVo.Core.Common.AutoComplete;

namespace BelriVo.Core.Droid.Renderers
{
    /// <summary>
    /// The suggestions of an AutoCompleteEntry: the items that match the typed text, shown by
    /// their display name and entered as their input text.
    /// </summary>
    public class AutoCompleteAdapter : BaseAdapter, IFilterable
    {
        readonly Context _context;
        readonly IAutoCompleteItem[] _allItems;
        IAutoCompleteItem[] _items;
        ItemFilter _filter;

        public AutoCompleteAdapter(Context context, IAutoCompleteItem[] items)
        {
            _context = context;
            _allItems = items;
            _items = items;
        }

        public override int Count => _items.Length;

        public override Java.Lang.Object GetItem(int position) => new Java.Lang.String(_items[position].GetInputText());

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextView ?? new TextView(_context);
            view.Text = _items[position].GetDisplayName();
            return view;
        }

        public Filter Filter => _filter ?? (_filter = new ItemFilter(this));

        class ItemFilter : Filter
        {
            readonly AutoCompleteAdapter _adapter;
            IAutoCompleteItem[] _matched;

            public ItemFilter(AutoCompleteAdapter adapter)
            {
                _adapter = adapter;
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var text = constraint?.ToString() ?? "";
                _matched = _adapter._allItems.Where(item => item.IsMatch(text)).ToArray();
                return new FilterResults { Count = _matched.Length };
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                _adapter._items = _matched ?? new IAutoCompleteItem[0];
                _adapter.NotifyDataSetChanged();
            }
        }
    }
}
