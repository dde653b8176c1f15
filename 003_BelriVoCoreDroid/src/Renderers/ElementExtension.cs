using System;
using Xamarin.Forms;

namespace BelriVo.Core.Droid.Renderers
{
    internal static class ElementExtension
    {
        /// <summary>
        /// The nearest parent (not the element itself) that matches, or null.
        /// </summary>
        internal static Element FindAncestor(this Element element, Func<Element, bool> predicate)
        {
            for (var parent = element?.Parent; parent != null; parent = parent.Parent)
            {
                if (predicate(parent))
                    return parent;
            }
            return null;
        }
    }
}
