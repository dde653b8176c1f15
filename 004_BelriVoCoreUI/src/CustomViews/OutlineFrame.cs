/*
 * A Frame that, as an IAddressEntryView, reports its position within an ancestor view through a
 * handler supplied from outside, and tells whether a given item is its binding context. Dispose
 * only drops that handler.
 */
using Xamarin.Forms;
using System;

namespace BelriVo.Core.UI.CustomViews
{
    public class OutlineFrame: Frame, IAddressEntryView, IDisposable
    {
        GetLocationInAncestorViewHandler OnGetLocationInAncestor;

        public Point GetLocationInAncestor()
        {
            // With no handler set, for example after Dispose, it returns the origin (0, 0).
            if (OnGetLocationInAncestor == null)
            {
                return new Point();
            }
            return OnGetLocationInAncestor();
        }

        public bool IsRequestPopup(object item)
        {
            // Both operands are typed as object, so == compares references, not Equals. A null
            // binding context never matches.
            if (BindingContext != null && BindingContext == item)
            {
                return true;
            }
            return false;
        }

        public void Dispose()
        {
            OnGetLocationInAncestor = null;
        }

        public void SetLocationInAncestor(GetLocationInAncestorViewHandler onGetLocationInAncestor)
        {
            OnGetLocationInAncestor = onGetLocationInAncestor;
        }
    }
}
