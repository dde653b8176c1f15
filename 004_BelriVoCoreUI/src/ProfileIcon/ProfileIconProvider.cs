/*
 * Turns address lists into Xamarin.Forms image sources and caches the generated icon bytes for
 * each set of addresses. The icon service produces the bytes. After RegisterContactObserver,
 * contact notifications from the messaging center clear the cache, and Dispose unsubscribes again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Common.UpdateNotification.DefinedProfileIcon;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using Xamarin.Forms;

namespace BelriVo.Core.UI.ProfileIcon
{
    public class ProfileIconProvider : IProfileIconProvider, IDisposable
    {
        private IProfileIconService _iconService;
        private Action<ContactsEventValue> _contactReceiverAction;
        /// <summary>
        /// The key is the joined address string, and every read, write and clear locks on this
        /// dictionary.
        /// </summary>
        private Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();
        private ContactsMessagingCenter _center = new ContactsMessagingCenter();

        public ProfileIconProvider()
        {
            _iconService = new ProfileIconService(new ProfileIconPainter(), new DefinedProfileIconService());

            _contactReceiverAction = obj =>
            {
                ClearCache();
                return;
            };
        }

        /// <summary>
        /// This constructor sets the same contact action as the default one.
        /// </summary>
        public ProfileIconProvider(IProfileIconService service)
        {
            _iconService = service;
            _contactReceiverAction = obj => ClearCache();
        }

        /// <summary>
        /// Builds the cache key: display name and address are joined without a separator, then
        /// deduplicated, sorted and joined with ";". Example: ("Ann","a@x"), ("","b@y") and
        /// ("Ann","a@x") again give "Anna@x;b@y", so order and repeats do not change the key.
        /// </summary>
        internal string CreateFormattedAddressList(IList<IAddress> list)
        {
            var result = from arg in list
                where arg != null
                select arg.DisplayName + arg.FormattedAddress
                into arg
                where !string.IsNullOrEmpty(arg)
                select arg;

            var distinctResult = result.Distinct().OrderBy(arg => arg);

            return string.Join(";", distinctResult);
        }

        public ImageSource GetImageSource(IAddress address)
        {
            return GetImageSource(new[] {address});
        }

        public ImageSource GetImageSource(IList<IAddress> addressList)
        {
            // The bytes are produced when the stream factory runs, not when the image source is
            // created.
            return ImageSource.FromStream(() => { return new MemoryStream(GetStreamByAddressList(addressList)); });
        }

        internal byte[] GetStreamByAddressList(IList<IAddress> addresses)
        {
            var key = CreateFormattedAddressList(addresses);
            lock (_cache)
            {
                byte[] value = null;
                if (_cache.TryGetValue(key, out value))
                {
                    return value;
                }
            }

            var newValue = _iconService.FindProfileIconData(addresses);

            // The default icon is not cached, so a null result is tried again on the next request.
            if (newValue == null)
                return _iconService.GetDefaultProfileIconData();

            lock (_cache)
            {
                _cache[key] = newValue;
                return newValue;
            }

        }

        internal void ClearCache()
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }

        public IProfileIconProvider RegisterContactObserver()
        {
            // The cache is cleared before subscribing, so icons built while unsubscribed are
            // rebuilt.
            ClearCache();
            _center.Subscribe(_contactReceiverAction);
            return this;
        }

        public void Dispose()
        {
            UnregisterContactObserver();
        }

        public void UnregisterContactObserver()
        {
            _center.Unsubscribe(_contactReceiverAction);
        }
    }
}
