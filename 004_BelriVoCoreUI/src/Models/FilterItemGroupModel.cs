/*
 * Models the filter list as titled groups of items, where each group is a reactive collection and
 * each item pairs a filter with the name shown for it.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;
using Prism.Common;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Models
{
    public class FilterItemGroupModel : ReactiveCollection<FilterItemModel>
    {
        public string GroupTitle { get;}
        public int GroupHeaderHeight { get; }

        public FilterItemGroupModel(string groupTitle)
        {
            GroupTitle = groupTitle;

            // A null or empty title gives a header height of 0, so an untitled group shows no
            // header. Otherwise the height is parsed from a resource string, and int.Parse throws
            // if that string is not an integer.
            GroupHeaderHeight = string.IsNullOrEmpty(GroupTitle) ? 0 : int.Parse(AppResources.FilterListPageGroupTitleHeight);
        }
    }

    public class FilterItemModel : IDisposable
    {
        public IFilter Filter { get; }
        public string FilterName { get; set; }

        public bool Editable => Filter.Editable;

        public FilterItemModel(IFilter filter, string filterName)
        {
            Filter = filter;
            FilterName = filterName;
        }

        /// <summary>
        /// This releases nothing, but the page model still calls it on every item.
        /// </summary>
        public void Dispose() { }
    }
}
