/*
 * Wraps an Android Context behind IBackupSizeCheckContextWrapper for the backup size check,
 * forwarding the package name, the application context, broadcast sending and receiver
 * registration to the wrapped context. The Context property returns the raw context typed as
 * object.
 */
using Android.Content;
using System;

namespace DRARINIX.Common.Droid.Backup
{
    public class BackupSizeCheckContextWrapper : IBackupSizeCheckContextWrapper
    {
        private Context _context;

        public Object Context => _context;

        public Context ApplicationContext => _context.ApplicationContext;

        public string PackageName => _context.PackageName;

        public BackupSizeCheckContextWrapper(Context context)
        {
            _context = context;
        }

        public void SendBroadcast(Intent intent)
        {
            _context.SendBroadcast(intent);
        }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            _context.RegisterReceiver(receiver, filter);
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            _context.UnregisterReceiver(receiver);
        }
    }
}
