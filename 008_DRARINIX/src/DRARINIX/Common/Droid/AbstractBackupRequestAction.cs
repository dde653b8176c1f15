/*
 * Holds the shared inputs of a backup-request action: the Android context, a data store and the
 * WorkManager Data built from the request. The constructor reads the calling package and class
 * from that Data once, and subclasses such as GetExportLastModifiedAction use them to address
 * their reply broadcast.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.Work;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using DRARINIX.Backup;
using DRARINIX.Common.Droid.InAppBackup;
using DRARINIX.Common.Droid.Notification;
using DRARINIX.Common.Protocol.Imap4;
using DRARINIX;
using DRARINIX.MImap;
using DRARINIX.MImap.Droid.Secure;
using DRARINIX.Resources;
using DRARINIX.Settings;
using DRARINIX;
using DRARINIX.Utility;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;


namespace DRARINIX.Common.Droid
{
    public abstract class AbstractBackupRequestAction
    {
        protected Context Context
        {
            get;
        }

        protected CommonDataStore DataStore
        {
            get;
        }

        protected global::AndroidX.Work.Data Request
        {
            get;
        }

        protected string PackageName
        {
            get;
        }

        protected string ClassName
        {
            get;
        }

        public AbstractBackupRequestAction(Context context, CommonDataStore store, Data request)
        {
            Context = context;
            DataStore = store;
            Request = request;
            // Either key may be missing from the Data, which leaves PackageName or ClassName null;
            // GetExportLastModifiedAction sets an explicit class only when both are present.
            PackageName = Request.GetString("calling_package");
            ClassName = Request.GetString("calling_class");
        }
    }
}
