/*
 * Lets the user choose a file on the removable storage volume through the system document picker:
 * it creates a new backup file for "backup" or opens an existing file for "restore", then reports
 * the outcome to the registered IExternalStorageAction. OnCreate finds the removable volume, reads
 * the operation type from the intent and starts the picker at an initial location on that volume.
 * When the activity is recreated, OnCreate only restores the saved volume id and type so the
 * pending picker result can still be handled. OnActivityResult accepts only a document under that
 * volume, takes persistable grants for it and passes its URI on. Every failure path reports Fail
 * and finishes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.OS.Storage;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using DRARINIX.InAppBackup;
using System;
using System.Linq;
using Unity;
using AndroidUri = Android.Net.Uri;
using Exception = System.Exception;
using IJavaObject = Android.Runtime.IJavaObject;
using AndroidFile = Java.IO.File;

namespace DRARINIX.Common.Droid
{
    [Activity(Exported = false, MainLauncher = false, AutoRemoveFromRecents = true, Theme = "@style/TransparentTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize)]
    public class ExternalStoragePermissionActivity : Activity
    {
        private const string LogTag = nameof(ExternalStoragePermissionActivity);
        private const int OpenDocumentRequestCode = 100;
        private const int CreateDocumentRequestCode = 101;
        private const string Authority = "com.android.externalstorage.documents";
        /// <summary>
        /// Id of the removable volume. It is used both to build the picker's initial URI and to
        /// build the prefix a returned document must match.
        /// </summary>
        private string _uuid;
        private string _operationType = null;
        public const string ExtraOperationType = "operationType";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A picker started before recreation is still pending, so only the saved state is
            // restored here and no new picker is started.
            if (savedInstanceState != null)
            {
                _uuid = savedInstanceState.GetString("uuid");
                _operationType = savedInstanceState.GetString(ExtraOperationType);
                return;
            }

            try
            {
                var volume = GetExternalStorageVolume();

                // If GetExternalStorageVolume returns null (no StorageManager or no removable
                // volume), reading Uuid throws, and the catch below treats that the same as
                // "volume not found".
                _uuid = volume.Uuid;
                if (_uuid == null)
                {
                    throw new Exception("volume not found");
                }

                // A missing extras bundle also throws here and ends in the failure path.
                _operationType = this.Intent.Extras.GetString(ExtraOperationType);

                switch (_operationType)
                {
                    case "backup":
                        using (var intent = new Intent(Intent.ActionCreateDocument))
                        {
                            // For backup, the picker is asked to create a file with a generic
                            // application type and the suggested name from GenerateFileName.
                            intent.SetType("application/*");
                            intent.PutExtra(Intent.ExtraTitle, GenerateFileName());
                            intent.PutExtra(DocumentsContract.ExtraInitialUri, GetInitialUri());
                            StartActivityForResult(intent, CreateDocumentRequestCode);
                        }
                        break;
                    case "restore":
                        using (var intent = new Intent(Intent.ActionOpenDocument))
                        {
                            intent.SetType("*/*");
                            intent.PutExtra(DocumentsContract.ExtraInitialUri, GetInitialUri());
                            StartActivityForResult(intent, OpenDocumentRequestCode);
                        }
                        break;
                    default:
                        // Any other value, including a missing type, is reported as a failure by
                        // the catch block.
                        throw new ArgumentException("operation type is invalid");
                }
            }
            catch (Exception e)
            {
                Logging.Error(LogTag, e.ToString());

                // Failure is reported to the shared action before the activity finishes, so the
                // waiting caller still receives a result.
                IExternalStorageAction externalStorageAction = DependencyManager.Instance.Container.Resolve<IExternalStorageAction>();
                externalStorageAction.NotifyActivityResult(ExternalStoragePermissionEventType.Fail, null);

                SetResult(Result.Canceled);

                this.Finish();
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("uuid", _uuid);
            outState.PutString(ExtraOperationType, _operationType);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            IExternalStorageAction externalStorageAction = DependencyManager.Instance.Container.Resolve<IExternalStorageAction>();
            // A cancelled picker or a result without a URI string counts as failure.
            if (resultCode != Result.Ok || data.DataString == null)
            {
                externalStorageAction.NotifyActivityResult(ExternalStoragePermissionEventType.Fail, null);
                this.Finish();
                return;
            }

            // Unescaping lets the encoded ':' after the volume id match the plain prefix. For
            // example, ".../document/ABCD-1234%3AB%2Fx.dat" becomes
            // ".../document/ABCD-1234:B/x.dat", which starts with the prefix built for uuid
            // ABCD-1234.
            var uri = System.Uri.UnescapeDataString(data.DataString);
            if (ContentResolver == null)
            {
                externalStorageAction.NotifyActivityResult(ExternalStoragePermissionEventType.Fail, null);
                this.Finish();
                return;
            }

            // Only documents whose id begins with this volume's uuid are accepted; a file picked
            // on internal storage fails this test.
            String expectedPrefix = "content://" + Authority + "/document/" + _uuid;
            if (!uri.StartsWith(expectedPrefix))
            {
                // SDカード以外のフォルダを選択した場合は失敗扱いにする
                if (data.Data != null && _operationType == "backup")
                {
                    // In backup mode the picker has already created the file at the chosen
                    // location, so that file is deleted before failing.
                    DocumentsContract.DeleteDocument(ContentResolver, data.Data);
                }

                externalStorageAction.NotifyActivityResult(ExternalStoragePermissionEventType.Fail, null);
                this.Finish();
                return;
            }

            // Only the read and write grant bits the picker actually returned are persisted, so
            // access to the document survives app and device restarts.
            var takeFlags = data.Flags & (ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
            ContentResolver.TakePersistableUriPermission(data.Data, takeFlags);

            // The still-encoded DataString is passed on, not the unescaped copy used for the
            // check.
            externalStorageAction.NotifyActivityResult(ExternalStoragePermissionEventType.Success, data.DataString);

            this.Finish();
        }

        private StorageVolume GetExternalStorageVolume()
        {
            var sm = StorageManager.FromContext(this);
            if (sm == null)
            {
                return null;
            }

            var volumeList = sm.StorageVolumes;
            // リムーバブルのボリュームを外部ストレージとして扱う
            var volume = volumeList.FirstOrDefault(x => x.IsRemovable);

            return volume;
        }

        public string GenerateFileName()
        {
            // Local time to the second, so two backups created within the same second get the same
            // suggested name.
            var timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            return $"aumail_backup_{timestamp}.dat";
        }

        /// <summary>
        /// SDカードのUriを取得する
        /// </summary>
        /// <remarks>
        /// content://com.android.externalstorage.documents/tree/{uuid}:{dir}/document/{uuid}:{dir}
        /// </remarks>
        /// <returns>SDカードのUri</returns>
        private AndroidUri GetInitialUri()
        {
            AndroidUri.Builder builder = new AndroidUri.Builder();
            builder.Scheme("content");
            builder.Authority(Authority);
            builder.AppendPath("tree");

			// Prefers the existing aumail/Backup folder, then Download, then the volume root. With
			// only Download present, the URI has the form
			// tree/{uuid}:Download/document/{uuid}:Download, with each segment encoded by the
			// builder.
			string root;
			if (OldDirExists())
			{
				string dir = "aumail/Backup";
				root = $"{_uuid}:{dir}";
			}
			else if (DownloadDirExists())
			{
				root = $"{_uuid}:Download";
			}
			else
			{
				root = $"{_uuid}:";
			}

			builder.AppendPath(root);
			builder.AppendPath("document");
			builder.AppendPath(root);

			AndroidUri initialUri = builder.Build();

			if (initialUri == null)
			{
				throw new Exception("uri is null");
			}

			return initialUri;
        }

		private bool OldDirExists()
		{
			string dir = "aumail/Backup";
			// The folder is checked by file path under /storage/{uuid}, separately from the
			// document URI that the picker uses.
			string rootStorage = "/storage/" + _uuid + "/" + dir;

			return System.IO.Directory.Exists(rootStorage);
		}

		private bool DownloadDirExists()
		{
			string rootStorage = "/storage/" + _uuid + "/Download";

			return System.IO.Directory.Exists(rootStorage);
		}
    }
}
