/*
 * Lets shared code open the system file chooser: FilePicker_Android starts a transparent
 * FilePickActivity from the current activity, and that activity launches an ACTION_GET_CONTENT
 * chooser that allows several files. When the chooser returns, the activity collects the chosen
 * URIs and extracts each one on a background thread. It then reports the results to the
 * IFilePicker resolved from the dependency container and finishes itself. A cancel, or the absence
 * of a chooser app, instead reports cancellation and finishes.
 */
using Android.OS;
using Android.Content;

using Android.App;
using BelriVo.Core.Common.Files;
using Unity;

namespace BelriVo.Core.Droid.Files
{
    public class FilePicker_Android : FilePickerBase
    {
        public override void StartPickFile()
        {
            // When no activity is current, the null-conditional skips the launch, and the picker
            // then gets neither a result nor a cancellation.
            Plugin.CurrentActivity.
                CrossCurrentActivity.Current.Activity?.StartActivity(typeof(FilePickActivity));
        }
    }

    [Activity(Theme = "@style/TransparentTheme", Exported = false,
    ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation |
                           Android.Content.PM.ConfigChanges.ScreenLayout |
                           Android.Content.PM.ConfigChanges.ScreenSize |
                           Android.Content.PM.ConfigChanges.SmallestScreenSize)]

    public class FilePickActivity : Activity
    {
        /// <summary>
        /// Request code that OnActivityResult matches to recognise the chooser's reply.
        /// </summary>
        const int RequestPickFile = 1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A non-null bundle means the activity is being recreated while the chooser is already
            // open, and launching again would stack a second chooser.
            if (savedInstanceState == null)
            {
                // ファイル選択用のダイアログが二重に開かないように
                // 前回起動時から状態が切り替わっていないかチェックしてから画面を開く
                var intent = new Intent(Intent.ActionGetContent);
                // Accepts any MIME type, allows multiple selection, and limits the choice to
                // content that can be opened as a stream.
                intent.SetType("*/*");
                intent.PutExtra(Intent.ExtraAllowMultiple, true);
                intent.AddCategory(Intent.CategoryOpenable);
                try
                {
                    StartActivityForResult(intent, FilePickActivity.RequestPickFile);
                }
                catch (ActivityNotFoundException)
                {
                    GetFilePicker().NotifyCanceled();
                    Finish();
                    // The picker is notified and the activity finished before the message is
                    // shown; the string is read through the application context, not through this
                    // finishing activity.
                    QLMessage.Show(Application.Context.Resources.GetString(Resource.String.notification_no_app_found));
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == FilePickActivity.RequestPickFile)
            {
                if (resultCode == Result.Ok)
                {
                    // Extraction runs asynchronously, and Finish is called only after every URI
                    // has been extracted.
                    var listUri = GetListUri(data);
                    ExtractFile(listUri);
                }
                else
                {
                    GetFilePicker().NotifyCanceled();
                    Finish();
                }
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private async void ExtractFile(System.Collections.Generic.List<global::Android.Net.Uri> listUri)
        {
            System.Collections.Generic.List<FilePickResult> results = new System.Collections.Generic.List<FilePickResult>();
            foreach (var uri in listUri)
            {
                // URIs are extracted one after another on thread-pool threads, which keeps file
                // I/O off the UI thread; the results keep the order of the URIs.
                FilePickResult result = await System.Threading.Tasks.Task.Run(() =>
                {
                    var extractor = new FileExtractor(this.ApplicationContext);
                    return extractor.ExtractFromUri(uri);
                });
                results.Add(result);
            }
            GetFilePicker().NotifyPicked(results);
            Finish();
        }

        private IFilePicker GetFilePicker()
        {
            return BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IFilePicker>();
        }

        /// <summary>
        /// With several files picked, the chooser fills ClipData with one item per file; with a
        /// single pick only Data is set. Example: three picked files give ClipData.ItemCount 3 and
        /// a three-element list.
        /// </summary>
        private System.Collections.Generic.List<global::Android.Net.Uri> GetListUri(Intent data)
        {
            System.Collections.Generic.List<global::Android.Net.Uri> result = new System.Collections.Generic.List<global::Android.Net.Uri>();
            if (data.ClipData != null)
            {
                var clip = data.ClipData;
                for (int i = 0; i < clip.ItemCount; ++i)
                {
                    var item = clip.GetItemAt(i);
                    var uri = item.Uri;
                    result.Add(uri);
                }
            }
            else
            {
                result.Add(data.Data);
            }
            return result;
        }
    }
}
