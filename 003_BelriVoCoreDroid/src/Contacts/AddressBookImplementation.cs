/*
 * Keeps the shared ContactsCache in step with the device contacts provider. Constructing
 * AddressBookImplementation registers one AddressBookObserver on the contacts URI, including
 * descendant URIs, but only when READ_CONTACTS is already granted. Dispose unregisters that same
 * observer. On each change notification, the observer resolves ContactsCache from the dependency
 * container and starts UpdateCacheAsync without awaiting it.
 */
using System;

using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Provider;

using AndroidX.Core.Content;

using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Dependency;

using Unity;

namespace BelriVo.Core.Droid.Contacts
{
    public class AddressBookImplementation : IAddressBook, IDisposable
    {
        private IContextWrapper ApplicationContext { get; }
        /// <summary>
        /// A single observer instance lives as long as this object, so the unregister call removes
        /// the instance that was registered.
        /// </summary>
        private AddressBookObserver Observer { get; } = new AddressBookObserver();

        internal AddressBookImplementation(IContextWrapper context)
        {
            ApplicationContext = context;
            RegisterContentObserver();
        }

        public AddressBookImplementation(Android.Content.Context context) : this(new ContextWrapper(context))
        {
        }

        public void RegisterContentObserver()
        {
            // When permission is missing at construction, nothing is registered; calling
            // RegisterContentObserver again after the grant registers the observer.
            if (!IsGrantedReadContacts())
            {
                return;
            }

            ApplicationContext.ContentResolver.RegisterContentObserver(ContactsContract.Contacts.ContentUri, true, Observer);
        }

        public void UnregisterContentObserver()
        {
            ApplicationContext.ContentResolver.UnregisterContentObserver(Observer);
        }

        public void Dispose()
        {
            UnregisterContentObserver();
        }

        internal virtual bool IsGrantedReadContacts()
        {
            var permission = ContextCompat.CheckSelfPermission((Android.Content.Context)ApplicationContext.Context, Android.Manifest.Permission.ReadContacts);
            return permission == Permission.Granted;
        }
    }

    internal class AddressBookObserver : ContentObserver
    {
        /// <summary>
        /// No Handler is passed, so OnChange is not posted to a looper thread.
        /// </summary>
        public AddressBookObserver() : base(null)
        {
        }

        public override void OnChange(bool selfChange)
        {
            base.OnChange(selfChange);

            // The returned task is not awaited, so failures in the refresh do not surface here.
            DependencyManager.Instance.Container.Resolve<ContactsCache>().UpdateCacheAsync();
        }
    }
}
