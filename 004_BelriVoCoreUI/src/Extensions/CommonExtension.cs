using System;
using System.Collections.Generic;

namespace BelriVo.Core.UI.Extensions
{
    /// <summary>
    /// Small helpers for weak references, casts and collections.
    /// </summary>
    public static class CommonExtension
    {
        /// <summary>
        /// Runs the action on the target only while it is still alive.
        /// </summary>
        public static void Use<T>(this WeakReference<T> reference, Action<T> action) where T : class
        {
            if (reference.TryGetTarget(out T target))
            {
                action(target);
            }
        }

        /// <summary>
        /// Gives what the function makes of the target, or the default once it is collected.
        /// </summary>
        public static TResult Get<T, TResult>(this WeakReference<T> reference, Func<T, TResult> func) where T : class
        {
            return reference.TryGetTarget(out T target) ? func(target) : default(TResult);
        }

        /// <summary>
        /// The object as T, or null when it is not one.
        /// </summary>
        public static T CastTo<T>(this object obj) where T : class
        {
            return obj as T;
        }

        public static void AddRange<T>(this ICollection<T> collection, params T[] items)
        {
            AddRange(collection, (IEnumerable<T>)items);
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
