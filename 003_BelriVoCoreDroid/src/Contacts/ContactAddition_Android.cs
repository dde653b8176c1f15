/*
 * Opens the system contacts app to show an existing contact or to add a new one. AddContact looks
 * the mail address up in the shared ContactsCache. A Contact hit leads to a view intent on that
 * contact's URI; any other result leads to an insert-or-edit intent prefilled with the name, the
 * email and the phone. Before launching, StartActivity asks the package manager wrapper whether
 * any activity resolves the intent, and shows a message instead when none does. The launcher
 * reaches Context and PackageManager only through the interface-typed wrappers defined here.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Dependency;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using BelriVo.Core.Droid.Utility;
using Android.Content.PM;
using Unity;

namespace BelriVo.Core.Droid.Contacts
{
    public class ContactAddition_Android : IContactAddition
    {
        private IContactAdditionContextWrapper WrappedContext { get; }
        private IContactAdditionPackageManagerWrapper WrappedPackageManager { get; }

        internal ContactAddition_Android(IContactAdditionContextWrapper context)
        {
            WrappedContext = context;
            // The package manager wrapper is fetched once here; ContactAdditionContextWrapper
            // builds a new one on each access of that property.
            WrappedPackageManager = WrappedContext.PackageManagerWrapper;
        }

        public ContactAddition_Android(Android.Content.Context context) : this(new ContactAdditionContextWrapper(context))
        {
        }

        /// <summary>
        /// Unity uses this parameterless constructor, which binds to the application context.
        /// </summary>
        [InjectionConstructor]
        public ContactAddition_Android() : this(new ContactAdditionContextWrapper(global::Android.App.Application.Context))
        {
        }

        [SecuritySafeCritical]
        public virtual void AddContact(string name, string address, string phone)
        {
            var manager = DependencyManager.Instance.Container.Resolve<ContactsCache>();
            // The "as" cast turns a cached IContact of any type other than Contact into null, so
            // such a hit is handled as unknown and opens the add screen.
            var contact = manager.FindContactByMailAddress(address) as Contact;

            if (contact == null)
            {
                var intent = CreateAddContactIntent(name, address, phone);
                StartActivity(intent);
            }
            else
            {
                var intent = CreateProfileIntent(contact);
                StartActivity(intent);
            }
        }

        /// <summary>
        /// The name is always put, even when null, while a null address or phone is left out of the
        /// intent.
        /// </summary>
        private Intent CreateAddContactIntent(string name, string address = null, string phone = null)
        {
            var intent = new Intent(Intent.ActionInsertOrEdit);
            intent.SetType(ContactsContract.Contacts.ContentItemType);
            intent.PutExtra(ContactsContract.Intents.Insert.Name, name);
            if (address != null)
            {
                intent.PutExtra(ContactsContract.Intents.Insert.Email, address);
            }
            if (phone != null)
            {
                intent.PutExtra(ContactsContract.Intents.Insert.Phone, phone);
            }

            return intent;
        }

        public Intent CreateProfileIntent(Contact contact)
        {
            var intent = new Intent(Intent.ActionView);
            // The contact id is appended to the contacts content URI; for example, id 42 gives the
            // contacts URI followed by "/42".
            var uri = global::Android.Net.Uri.WithAppendedPath(ContactsContract.Contacts.ContentUri,
                                                Java.Lang.String.ValueOf(contact.Id));
            intent.SetData(uri);

            return intent;
        }

        [SecuritySafeCritical]
        internal void StartActivity(Intent intent)
        {
            // MatchAll counts every activity that can handle the intent; an empty list means
            // launching would fail.
            var list = WrappedPackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchAll);
            if (list.Count < 1)
            {
                QLMessage.Show(Android.App.Application.Context.Resources.GetString(Resource.String.notification_no_app_found));
                return;
            }

            // The wrapped context is not necessarily an activity (the injection constructor uses
            // the application context), and Android requires the new-task flag to start an
            // activity from such a context.
            intent.AddFlags(ActivityFlags.NewTask);
            WrappedContext.StartActivity(intent);
        }
    }

    internal class ContactAdditionPackageManagerWrapper : IContactAdditionPackageManagerWrapper
    {
        private PackageManager _packageManager;

        public object PackageManager
        {
            get
            {
                return _packageManager;
            }
        }

        internal ContactAdditionPackageManagerWrapper(PackageManager packageManager)
        {
            _packageManager = packageManager;
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            return _packageManager.QueryIntentActivities(intent, flags);
        }
    }

    internal class ContactAdditionContextWrapper : IContactAdditionContextWrapper
    {
        private Android.Content.Context _context;

        public object Context
        {
            get
            {
                return _context;
            }
        }

        public virtual IContactAdditionPackageManagerWrapper PackageManagerWrapper
        {
            get
            {
                return new ContactAdditionPackageManagerWrapper(_context.PackageManager);
            }
        }

        internal ContactAdditionContextWrapper(Android.Content.Context context)
        {
            _context = context;
        }

        public void StartActivity(Intent intent)
        {
            _context.StartActivity(intent);
        }
    }
}
