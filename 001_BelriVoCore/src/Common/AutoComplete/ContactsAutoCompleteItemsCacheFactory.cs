/*
 * Holds a single shared autocomplete cache, created on first request under a lock. DestoryCache
 * disposes it and clears the field, so the next GetCache builds a new cache that subscribes to
 * contact events again.
 */
namespace BelriVo.Core.Common.AutoComplete
{
    public static class ContactsAutoCompleteItemsCacheFactory
    {
        private static readonly object Lock = new object();

        private static ContactsAutoCompleteItemsCache _cache;

        public static void InitializeCacheIfNeeded()
        {
            lock (Lock)
            {
                if (_cache == null)
                {
                    _cache = new ContactsAutoCompleteItemsCache();
                }
            }
        }

        public static ContactsAutoCompleteItemsCache GetCache()
        {
            InitializeCacheIfNeeded();
            return _cache;
        }

        public static void DestoryCache()
        {
            lock (Lock)
            {
                if (_cache != null)
                {
                    _cache.Dispose();
                    _cache = null;
                }
            }
        }
    }
}
