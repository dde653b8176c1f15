// Stand-in for Android (Mono.Android): not the real Mono.Android. AndroidX (WorkManager runs the
// requested workers on the thread pool after their delay; compat helpers), Material, Guava's
// ListenableFuture, Firebase (events recorded, nothing sent) and the Sony launcher badge provider.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Google.Common.Util.Concurrent
{
    public interface IListenableFuture : IJavaObject
    {
        Java.Lang.Object Get();
    }
}

namespace AndroidX.Work.Impl.Utils.Futures
{
    /// <summary>A future completed by Set.</summary>
    public class SettableFuture : Java.Lang.Object, Google.Common.Util.Concurrent.IListenableFuture
    {
        private readonly TaskCompletionSource<Java.Lang.Object> source = new TaskCompletionSource<Java.Lang.Object>();
        public static SettableFuture Create() => new SettableFuture();
        public bool Set(Java.Lang.Object value) => source.TrySetResult(value);
        public Java.Lang.Object Get() => source.Task.GetAwaiter().GetResult();
    }
}

namespace AndroidX.Work
{
    public enum NetworkType { Connected = 1 }

    public enum ExistingWorkPolicy { Keep = 1, Append, AppendOrReplace }

    public enum ExistingPeriodicWorkPolicy { Replace, Keep }

    public enum OutOfQuotaPolicy { RunAsNonExpeditedWorkRequest }

    public enum BackoffPolicy { Exponential, Linear }

    public enum WorkInfoState { Enqueued, Running, Succeeded, Failed, Cancelled = 5 }

    /// <summary>androidx.work.Data: a small map of values handed to a worker.</summary>
    public sealed class Data : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values;
        private Data(Dictionary<string, object> values) { this.values = values; }
        public static Data Empty { get; } = new Data(new Dictionary<string, object>());
        private T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        public string GetString(string key) => Get<string>(key, null);
        public string[] GetStringArray(string key) => Get<string[]>(key, null);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public double GetDouble(string key, double defaultValue) => Get(key, defaultValue);
        public override string ToString() => "Data {" + string.Join(", ", values.Select(kv => kv.Key + " : " + kv.Value)) + "}";

        public sealed class Builder : Java.Lang.Object
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public Builder PutString(string key, string value) { values[key] = value; return this; }
            public Builder PutStringArray(string key, string[] value) { values[key] = value; return this; }
            public Builder PutInt(string key, int value) { values[key] = value; return this; }
            public Builder PutLong(string key, long value) { values[key] = value; return this; }
            public Builder PutBoolean(string key, bool value) { values[key] = value; return this; }
            public Builder PutDouble(string key, double value) { values[key] = value; return this; }
            public Builder PutAll(Data data) { foreach (var kv in data.values) values[kv.Key] = kv.Value; return this; }
            public Data Build() => new Data(new Dictionary<string, object>(values));
        }
    }

    public sealed class Constraints : Java.Lang.Object
    {
        public static Constraints None { get; } = new Constraints();
        public NetworkType RequiredNetworkType { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly Constraints value = new Constraints();
            public Builder SetRequiredNetworkType(NetworkType networkType) { value.RequiredNetworkType = networkType; return this; }
            public Constraints Build() => value;
        }
    }

    public class ForegroundInfo : Java.Lang.Object
    {
        public ForegroundInfo(int notificationId, Notification notification) { NotificationId = notificationId; Notification = notification; }
        public int NotificationId { get; }
        public Notification Notification { get; }
    }

    public interface IOperation : IJavaObject
    {
    }

    internal sealed class Operation : Java.Lang.Object, IOperation
    {
        public Operation()
        {
            var f = AndroidX.Work.Impl.Utils.Futures.SettableFuture.Create();
            f.Set(null);
            Result = f;
        }
        public Google.Common.Util.Concurrent.IListenableFuture Result { get; }
    }

    /// <summary>androidx.work.WorkRequest: the worker class to run, its input and when.</summary>
    public abstract class WorkRequest : Java.Lang.Object
    {
        public Java.Util.UUID Id { get; } = Java.Util.UUID.RandomUUID();
        public ICollection<string> Tags { get; } = new HashSet<string>();
        internal Type WorkerType;
        internal Data Input = Data.Empty;
        internal TimeSpan InitialDelay;
        internal TimeSpan? Interval;
        internal Constraints WorkConstraints = Constraints.None;
        internal TimeSpan Backoff = TimeSpan.FromSeconds(30);
        internal BackoffPolicy BackoffPolicyValue = BackoffPolicy.Exponential;

        public abstract class Builder : Java.Lang.Object
        {
            internal readonly WorkRequest Request;
            protected Builder(WorkRequest request, Type workerType) { Request = request; request.WorkerType = workerType; request.Tags.Add(workerType.FullName); }
            public Builder SetInputData(Data inputData) { Request.Input = inputData; return this; }
            public Builder SetInitialDelay(long duration, Java.Util.Concurrent.TimeUnit timeUnit) { Request.InitialDelay = Java.Util.Concurrent.TimeUnitExtensions.ToTimeSpan(timeUnit, duration); return this; }
            public Builder SetInitialDelay(TimeSpan duration) { Request.InitialDelay = duration; return this; }
            public Builder AddTag(string tag) { Request.Tags.Add(tag); return this; }
            public Builder SetConstraints(Constraints constraints) { Request.WorkConstraints = constraints; return this; }
            public Builder SetExpedited(OutOfQuotaPolicy policy) => this;
            public WorkRequest Build() => Request;
        }
    }

    public sealed class OneTimeWorkRequest : WorkRequest
    {
        public new sealed class Builder : WorkRequest.Builder
        {
            public Builder(Type workerClass) : base(new OneTimeWorkRequest(), workerClass) { }
            public static Builder From<TWorker>() where TWorker : ListenableWorker => new Builder(typeof(TWorker));
            public new Builder SetInputData(Data inputData) { base.SetInputData(inputData); return this; }
            public new Builder SetInitialDelay(long duration, Java.Util.Concurrent.TimeUnit timeUnit) { base.SetInitialDelay(duration, timeUnit); return this; }
            public new Builder SetInitialDelay(TimeSpan duration) { base.SetInitialDelay(duration); return this; }
            public new Builder AddTag(string tag) { base.AddTag(tag); return this; }
            public new Builder SetConstraints(Constraints constraints) { base.SetConstraints(constraints); return this; }
            public new Builder SetExpedited(OutOfQuotaPolicy policy) { base.SetExpedited(policy); return this; }
            public new OneTimeWorkRequest Build() => (OneTimeWorkRequest)base.Build();
        }
    }

    public sealed class PeriodicWorkRequest : WorkRequest
    {
        public const long MinPeriodicIntervalMillis = 900000;

        public new sealed class Builder : WorkRequest.Builder
        {
            public Builder(Type workerClass, TimeSpan repeatInterval) : base(new PeriodicWorkRequest(), workerClass)
            {
                Request.Interval = repeatInterval < TimeSpan.FromMilliseconds(MinPeriodicIntervalMillis) ? TimeSpan.FromMilliseconds(MinPeriodicIntervalMillis) : repeatInterval;
            }
            public static Builder From<TWorker>(TimeSpan repeatInterval) where TWorker : ListenableWorker => new Builder(typeof(TWorker), repeatInterval);
            public new Builder SetInputData(Data inputData) { base.SetInputData(inputData); return this; }
            public new Builder SetInitialDelay(long duration, Java.Util.Concurrent.TimeUnit timeUnit) { base.SetInitialDelay(duration, timeUnit); return this; }
            public new PeriodicWorkRequest Build() => (PeriodicWorkRequest)base.Build();
        }
    }

    public sealed class WorkerParameters : Java.Lang.Object
    {
        internal WorkerParameters(WorkRequest request, int attempt)
        {
            Id = request.Id; InputData = request.Input; Tags = request.Tags.ToList(); RunAttemptCount = attempt;
        }
        public Java.Util.UUID Id { get; }
        public Data InputData { get; }
        public ICollection<string> Tags { get; }
        public int RunAttemptCount { get; }
    }

    public sealed class WorkInfo : Java.Lang.Object
    {
        internal WorkInfo(Java.Util.UUID id, WorkInfoState state, ICollection<string> tags, Data output) { Id = id; State = state; Tags = tags; OutputData = output; }
        public Java.Util.UUID Id { get; }
        public WorkInfoState State { get; internal set; }
        public ICollection<string> Tags { get; }
        public Data OutputData { get; internal set; }
    }

    /// <summary>androidx.work.ListenableWorker: what WorkManager creates and runs.</summary>
    public abstract class ListenableWorker : Java.Lang.Object
    {
        private readonly WorkerParameters parameters;
        protected ListenableWorker(Context appContext, WorkerParameters workerParams) { ApplicationContext = appContext; parameters = workerParams; }
        protected ListenableWorker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { ApplicationContext = Application.Context; }
        public Context ApplicationContext { get; }
        public Data InputData => parameters.InputData;
        public bool IsStopped { get; private set; }
        internal void Stop() { IsStopped = true; OnStopped(); }
        public virtual void OnStopped() { }
        public abstract Google.Common.Util.Concurrent.IListenableFuture StartWork();
        public virtual Google.Common.Util.Concurrent.IListenableFuture ForegroundInfoAsync =>
            throw new Java.Lang.IllegalStateException("Expedited WorkRequests require a ListenableWorker to provide an implementation for getForegroundInfoAsync()");
        public Google.Common.Util.Concurrent.IListenableFuture SetForegroundAsync(ForegroundInfo foregroundInfo)
        {
            NotificationManager.Post(null, foregroundInfo.NotificationId, foregroundInfo.Notification);
            return new Operation().Result;
        }

        public abstract class Result : Java.Lang.Object
        {
            internal Data Output = Data.Empty;
            public static Result InvokeSuccess() => new Success();
            public static Result InvokeFailure() => new Failure();
            public Data OutputData => Output;
            public sealed class Success : Result { }
            public sealed class Failure : Result { }
            public sealed class Retry : Result { }
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(Context context, WorkerParameters workerParams) : base(context, workerParams) { }
        protected Worker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract Result DoWork();
        public override Google.Common.Util.Concurrent.IListenableFuture StartWork()
        {
            var future = AndroidX.Work.Impl.Utils.Futures.SettableFuture.Create();
            future.Set(DoWork());
            return future;
        }
    }

    /// <summary>androidx.work.WorkManager: enqueued requests run their worker on the thread pool after the initial delay;
    /// periodic ones again after their interval; Retry runs again after the backoff.</summary>
    public class WorkManager : Java.Lang.Object
    {
        private sealed class Job
        {
            public WorkRequest Request;
            public WorkInfo Info;
            public CancellationTokenSource Cancel = new CancellationTokenSource();
            public ListenableWorker Running;
            public string UniqueName;
            public Task Done = Task.CompletedTask;
        }

        private static readonly WorkManager instance = new WorkManager();
        private readonly List<Job> jobs = new List<Job>();
        public static WorkManager Instance => instance;
        public static WorkManager GetInstance(Context context) => instance;

        private Job Add(WorkRequest request, string uniqueName, Task after)
        {
            var job = new Job { Request = request, UniqueName = uniqueName, Info = new WorkInfo(request.Id, WorkInfoState.Enqueued, request.Tags, Data.Empty) };
            lock (jobs) jobs.Add(job);
            job.Done = (after ?? Task.CompletedTask).ContinueWith(_ => Run(job, request.InitialDelay, 0)).Unwrap();
            return job;
        }

        private async Task Run(Job job, TimeSpan delay, int attempt)
        {
            var token = job.Cancel.Token;
            while (true)
            {
                try { await Task.Delay(delay, token); }
                catch (TaskCanceledException) { return; }
                if (token.IsCancellationRequested) return;
                ListenableWorker.Result result;
                try
                {
                    var worker = (ListenableWorker)Activator.CreateInstance(job.Request.WorkerType, Application.Context, new WorkerParameters(job.Request, attempt));
                    job.Running = worker;
                    job.Info.State = WorkInfoState.Running;
                    result = (ListenableWorker.Result)worker.StartWork().Get();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("E/WM-WorkerWrapper: " + job.Request.WorkerType?.Name + " failed: " + e);
                    result = ListenableWorker.Result.InvokeFailure();
                }
                job.Running = null;
                if (token.IsCancellationRequested) return;
                job.Info.OutputData = result?.OutputData ?? Data.Empty;
                if (result is ListenableWorker.Result.Retry)
                {
                    job.Info.State = WorkInfoState.Enqueued;
                    var backoff = job.Request.BackoffPolicyValue == BackoffPolicy.Linear ? job.Request.Backoff * (attempt + 1) : job.Request.Backoff * Math.Pow(2, Math.Min(attempt, 10));
                    delay = backoff > TimeSpan.FromHours(5) ? TimeSpan.FromHours(5) : backoff;
                    attempt++;
                    continue;
                }
                if (job.Request.Interval is TimeSpan interval)
                {
                    job.Info.State = WorkInfoState.Enqueued;
                    delay = interval;
                    attempt = 0;
                    continue;
                }
                job.Info.State = result is ListenableWorker.Result.Success ? WorkInfoState.Succeeded : WorkInfoState.Failed;
                return;
            }
        }

        private static bool Finished(Job j) => j.Info.State == WorkInfoState.Succeeded || j.Info.State == WorkInfoState.Failed || j.Info.State == WorkInfoState.Cancelled;

        private void CancelJobs(Func<Job, bool> which)
        {
            List<Job> hit;
            lock (jobs) hit = jobs.Where(j => which(j) && !Finished(j)).ToList();
            foreach (var j in hit)
            {
                j.Cancel.Cancel();
                j.Info.State = WorkInfoState.Cancelled;
                j.Running?.Stop();
            }
        }

        public IOperation Enqueue(WorkRequest workRequest) { Add(workRequest, null, null); return new Operation(); }

        public IOperation EnqueueUniqueWork(string uniqueWorkName, ExistingWorkPolicy existingWorkPolicy, OneTimeWorkRequest work)
        {
            List<Job> existing;
            lock (jobs) existing = jobs.Where(j => j.UniqueName == uniqueWorkName && !Finished(j)).ToList();
            Task after = null;
            switch (existingWorkPolicy)
            {
                case ExistingWorkPolicy.Keep when existing.Count > 0:
                    return new Operation();
                case ExistingWorkPolicy.Append:
                case ExistingWorkPolicy.AppendOrReplace:
                    after = existing.Count > 0 ? Task.WhenAll(existing.Select(j => j.Done)) : null;
                    break;
                default:
                    CancelJobs(j => j.UniqueName == uniqueWorkName);
                    break;
            }
            Add(work, uniqueWorkName, after);
            return new Operation();
        }

        public IOperation EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy existingPeriodicWorkPolicy, PeriodicWorkRequest periodicWork)
        {
            bool exists;
            lock (jobs) exists = jobs.Any(j => j.UniqueName == uniqueWorkName && !Finished(j));
            if (exists && existingPeriodicWorkPolicy == ExistingPeriodicWorkPolicy.Keep)
                return new Operation();
            CancelJobs(j => j.UniqueName == uniqueWorkName);
            Add(periodicWork, uniqueWorkName, null);
            return new Operation();
        }

        public IOperation CancelUniqueWork(string uniqueWorkName) { CancelJobs(j => j.UniqueName == uniqueWorkName); return new Operation(); }

        /// <summary>Waits until the work enqueued so far (and not periodic) has finished; for a host or a test.</summary>
        public bool WaitForIdle(TimeSpan timeout)
        {
            Task[] pending;
            lock (jobs) pending = jobs.Where(j => j.Request.Interval == null).Select(j => j.Done).ToArray();
            return Task.WaitAll(pending, timeout);
        }
    }
}

namespace Java.Util
{
    /// <summary>java.util.ArrayList, as an intent extra holds it.</summary>
    public class ArrayList : Java.Lang.Object, System.Collections.IEnumerable
    {
        private readonly System.Collections.Generic.List<object> items = new System.Collections.Generic.List<object>();
        public bool Add(object item) { items.Add(item); return true; }
        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid value;
        private UUID(Guid value) { this.value = value; }
        public static UUID RandomUUID() => new UUID(Guid.NewGuid());
        public override string ToString() => value.ToString();
        public override bool Equals(object obj) => obj is UUID u && u.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }
}

namespace AndroidX.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class VisibleForTestingAttribute : Attribute
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        public static Android.Graphics.Color GetColor(Context context, int id) => context.Resources.GetColor(id, context.Theme);
    }

    /// <summary>androidx.core.content.PermissionChecker: the permission result as an int.</summary>
    public static class PermissionChecker
    {
        public static int CheckSelfPermission(Context context, string permission) => (int)context.CheckSelfPermission(permission);
    }

    /// <summary>androidx.core.content.FileProvider: content://AUTHORITY/files/NAME for files of the data folder.</summary>
    public class FileProvider : ContentProvider
    {
        public FileProvider() { }
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var root = System.IO.Path.GetFullPath(Context.DataRoot);
            var path = file.AbsolutePath;
            var rel = path.StartsWith(root) ? "root" + path.Substring(root.Length) : "external" + path;
            return new Android.Net.Uri.Builder().Scheme("content").Authority(authority).EncodedPath("/" + string.Join("/", rel.Split('/').Select(Uri.EscapeDataString))).Build();
        }
        private static string PathOf(Android.Net.Uri uri)
        {
            var path = uri.Path ?? "";
            var segs = path.TrimStart('/').Split('/', 2);
            return segs[0] == "root" ? Context.DataRoot + "/" + (segs.Length > 1 ? segs[1] : "") : "/" + (segs.Length > 1 ? segs[1] : "");
        }
        public override bool OnCreate() => true;
        public override Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var file = new Java.IO.File(PathOf(uri));
            var cols = projection ?? new[] { Android.Provider.OpenableColumns.DisplayName, Android.Provider.OpenableColumns.Size };
            var cursor = new Android.Database.MatrixCursor(cols);
            cursor.AddRow(cols.Select(c => c == Android.Provider.OpenableColumns.DisplayName ? (object)file.Name : c == Android.Provider.OpenableColumns.Size ? file.Length() : null).ToArray());
            return cursor;
        }
        public override string GetType(Android.Net.Uri uri) =>
            Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(uri.Path)) ?? "application/octet-stream";
        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values) => throw new Java.Lang.UnsupportedOperationException("No external inserts");
        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs) => new Java.IO.File(PathOf(uri)).Delete() ? 1 : 0;
        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs) => throw new Java.Lang.UnsupportedOperationException("No external updates");
        public override ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode) => ParcelFileDescriptor.Open(new Java.IO.File(PathOf(uri)), ParcelFileDescriptor.ParseMode(mode));
    }
}

namespace AndroidX.Core.Content.PM
{
    public static class PackageInfoCompat
    {
        public static long GetLongVersionCode(Android.Content.PM.PackageInfo info) => info.LongVersionCode;
    }
}

namespace AndroidX.Core.OS
{
    public static class UserManagerCompat
    {
        public static bool IsUserUnlocked(Context context) => true;
    }
}

namespace AndroidX.Core.Widget
{
    public static class CompoundButtonCompat
    {
        public static void SetButtonTintList(Android.Widget.CompoundButton button, Android.Content.Res.ColorStateList tint) => button.ButtonTintList = tint;
    }

    public class NestedScrollView : Android.Widget.FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback : IJavaObject
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults);
        }
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => activity.ShouldShowRequestPermissionRationale(permission);
    }

    /// <summary>androidx.core.app.NotificationCompat: its Builder fills a Notification.</summary>
    public static class NotificationCompat
    {
        public const int PriorityLow = -1;
        public const int PriorityHigh = 1;
        public const int VisibilityPrivate = 0;
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";

        public abstract class Style : Java.Lang.Object
        {
            internal virtual void Apply(Notification n) { }
        }

        public class BigTextStyle : Style
        {
            private string big, title, summary;
            public BigTextStyle() { }
            public BigTextStyle BigText(string cs) { big = cs; return this; }
            public BigTextStyle SetBigContentTitle(string t) { title = t; return this; }
            internal override void Apply(Notification n)
            {
                if (big != null) n.Extras.PutString("android.bigText", big);
                if (title != null) n.Extras.PutString("android.title.big", title);
                if (summary != null) n.Extras.PutString("android.summaryText", summary);
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification n = new Notification();
            private Style style;
            public Builder(Context context) { n.When = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
            public Builder SetChannelId(string channelId) { n.ChannelId = channelId; return this; }
            public Builder SetContentTitle(string title) { n.ContentTitle = title; n.Extras.PutString(ExtraTitle, title); return this; }
            public Builder SetContentText(string text) { n.ContentText = text; n.Extras.PutString(ExtraText, text); return this; }
            public Builder SetContentInfo(string info) { n.ContentInfo = info; return this; }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) => Flag(NotificationFlags.AutoCancel, autoCancel);
            private Builder Flag(NotificationFlags f, bool on) { n.Flags = on ? n.Flags | f : n.Flags & ~f; return this; }
            public Builder SetWhen(long when) { n.When = when; return this; }
            public Builder SetShowWhen(bool show) => this;
            public Builder SetPriority(int pri) { n.Extras.PutInt("priority", pri); return this; }
            public Builder SetVisibility(int visibility) => this;
            public Builder SetDefaults(int defaults) { n.Defaults = (NotificationDefaults)defaults; return this; }
            public Builder SetSound(Android.Net.Uri sound, int streamType) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetProgress(int max, int progress, bool indeterminate)
            {
                n.Extras.PutInt("android.progressMax", max);
                n.Extras.PutInt("android.progress", progress);
                n.Extras.PutBoolean("android.progressIndeterminate", indeterminate);
                return this;
            }
            public Builder SetStyle(Style style) { this.style = style; return this; }
            public Notification Build()
            {
                style?.Apply(n);
                return n;
            }
        }
    }

    public sealed class NotificationChannelCompat : Java.Lang.Object
    {
        private readonly NotificationChannel channel;
        private NotificationChannelCompat(NotificationChannel channel) { this.channel = channel; }
    }

    /// <summary>androidx.core.app.JobIntentService: enqueued work runs OnHandleWork on the thread pool, one at a time.</summary>
    public abstract class JobIntentService : Service
    {
        private static readonly ConcurrentDictionary<Type, JobIntentService> services = new ConcurrentDictionary<Type, JobIntentService>();
        private readonly object gate = new object();
        private Task queue = Task.CompletedTask;
        protected JobIntentService() { }
        public override IBinder OnBind(Intent intent) => null;
        protected abstract void OnHandleWork(Intent intent);
        public static void EnqueueWork(Context context, Java.Lang.Class cls, int jobId, Intent work) => EnqueueWork(context, cls.Type, jobId, work);
        public static void EnqueueWork(Context context, Type cls, int jobId, Intent work)
        {
            var service = services.GetOrAdd(cls, t =>
            {
                var s = (JobIntentService)Android.App.AndroidHost.Create(t);
                s.OnCreate();
                return s;
            });
            lock (service.gate)
                service.queue = service.queue.ContinueWith(_ =>
                {
                    try { service.OnHandleWork(work); }
                    catch (Exception e) { Console.Error.WriteLine("E/JobIntentService: " + e); }
                }, TaskScheduler.Default);
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity() { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        private View.IOnClickListener navigationListener;
        public Toolbar(Context context) : base(context) { }
        public Android.Graphics.Drawables.Drawable NavigationIcon { get; set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public void SetNavigationIcon(int resId) => NavigationIcon = Resources.GetDrawable(resId);
        public void SetNavigationOnClickListener(View.IOnClickListener listener) => navigationListener = listener;

        public class NavigationClickEventArgs : EventArgs { }
    }

    public class ListPopupWindow : Android.Widget.ListPopupWindow
    {
        public ListPopupWindow(Context context) : base(context) { }
    }

    public class AppCompatImageView : Android.Widget.ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
    }

    public class AppCompatImageButton : Android.Widget.ImageButton
    {
        public AppCompatImageButton(Context context) : base(context) { }
    }

    public class AppCompatButton : Android.Widget.Button
    {
        public AppCompatButton(Context context) : base(context) { }
    }

    public class AppCompatCheckBox : Android.Widget.CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
    }
}

namespace AndroidX.AppCompat.Graphics.Drawable
{
    public class DrawerArrowDrawable : Android.Graphics.Drawables.Drawable
    {
        public DrawerArrowDrawable(Context context) { }
        public float Progress { get; set; }
        public Android.Graphics.Color Color { get; set; }
        public override void Draw(Android.Graphics.Canvas canvas) { }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        public FragmentActivity() { }
    }
}

namespace AndroidX.ViewPager.Widget
{
    /// <summary>androidx.viewpager.widget.PagerAdapter: the pages of a ViewPager, made and dropped by position.</summary>
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
        internal event EventHandler DataSetChanged;
        public abstract int Count { get; }
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method destroyItem was not overridden");
        /// <summary>Where a page's item now is (PositionNone: gone) after the data set changed.</summary>
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// androidx.viewpager.widget.ViewPager: shows the adapter's page at CurrentItem and keeps OffscreenPageLimit pages made on each side.
    /// A user's swipe: a horizontal drag past the touch slop (dragging), its release settles on the next page (a swipe to the left) or the
    /// previous one (settling, the page selected), and the pager comes to rest (idle). When the data set changes, each page goes where
    /// the adapter says its item now is, the current one with it.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;
        private Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
        private PagerAdapter adapter;
        private int scrollState;
        private float downX;

        public ViewPager(Context context) : base(context) { }
        public int OffscreenPageLimit { get; set; } = 1;
        public int CurrentItem { get; private set; }
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.DataSetChanged -= OnDataSetChanged;
                    foreach (var page in pages) adapter.DestroyItem(this, page.Key, page.Value);
                    pages.Clear();
                }
                adapter = value;
                CurrentItem = 0;
                if (adapter != null)
                {
                    adapter.DataSetChanged += OnDataSetChanged;
                    Populate();
                }
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            item = Math.Max(0, Math.Min(item, (adapter?.Count ?? 0) - 1));
            if (smoothScroll) SetScrollState(ScrollStateSettling);
            if (item != CurrentItem)
            {
                CurrentItem = item;
                Populate();
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
            if (smoothScroll) SetScrollState(ScrollStateIdle);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down) downX = ev.GetX();
            return scrollState == ScrollStateDragging || ev.ActionMasked == MotionEventActions.Move && Dragged(ev);
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    downX = ev.GetX();
                    return true;
                case MotionEventActions.Move:
                    if (Dragged(ev)) SetScrollState(ScrollStateDragging);
                    return true;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    if (scrollState == ScrollStateDragging)
                        SetCurrentItem(ev.ActionMasked == MotionEventActions.Up && Dragged(ev) ? CurrentItem + (ev.GetX() < downX ? 1 : -1) : CurrentItem, true);
                    return true;
            }
            return false;
        }

        private bool Dragged(MotionEvent ev) => Math.Abs(ev.GetX() - downX) > ViewConfiguration.Get(Context).ScaledTouchSlop;

        private void SetScrollState(int state)
        {
            if (scrollState == state) return;
            scrollState = state;
            PageScrollStateChanged?.Invoke(this, new PageScrollStateChangedEventArgs(state));
        }

        private void OnDataSetChanged(object sender, EventArgs e)
        {
            var current = CurrentItem;
            var moved = new Dictionary<int, Java.Lang.Object>();
            foreach (var page in pages)
            {
                var position = adapter.GetItemPosition(page.Value);
                if (position == PagerAdapter.PositionNone) { adapter.DestroyItem(this, page.Key, page.Value); continue; }
                if (position == PagerAdapter.PositionUnchanged) position = page.Key;
                moved[position] = page.Value;
                if (page.Key == CurrentItem) current = position;
            }
            pages = moved;
            current = Math.Max(0, Math.Min(current, adapter.Count - 1));
            var selected = current != CurrentItem;
            CurrentItem = current;
            Populate();
            if (selected) PageSelected?.Invoke(this, new PageSelectedEventArgs(current));
        }

        /// <summary>Drops the pages beyond OffscreenPageLimit of the current one and makes the missing ones within it.</summary>
        private void Populate()
        {
            var count = adapter?.Count ?? 0;
            foreach (var page in pages.Where(p => Math.Abs(p.Key - CurrentItem) > OffscreenPageLimit || p.Key >= count).ToList())
            {
                pages.Remove(page.Key);
                adapter.DestroyItem(this, page.Key, page.Value);
            }
            for (var i = Math.Max(0, CurrentItem - OffscreenPageLimit); i <= Math.Min(count - 1, CurrentItem + OffscreenPageLimit); i++)
                if (!pages.ContainsKey(i)) pages[i] = adapter.InstantiateItem(this, i);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public const int LockModeLockedOpen = 2;
        private int lockMode;
        public DrawerLayout(Context context) : base(context) { }
        public bool IsOpen { get; private set; }
        public void SetDrawerLockMode(int lockMode) { this.lockMode = lockMode; if (lockMode == LockModeLockedOpen) IsOpen = true; if (lockMode == LockModeLockedClosed) IsOpen = false; }
    }
}

namespace AndroidX.CustomView.Widget
{
    /// <summary>androidx.customview.widget.ViewDragHelper: drags a captured child following the touches it is given.</summary>
    public class ViewDragHelper : Java.Lang.Object
    {
        public const int StateIdle = 0;
        public const int StateDragging = 1;
        private readonly ViewGroup parent;
        private readonly Callback callback;
        private View captured;
        private float lastX, lastY;
        private ViewDragHelper(ViewGroup parent, Callback callback) { this.parent = parent; this.callback = callback; }
        public static ViewDragHelper Create(ViewGroup forParent, Callback cb) => new ViewDragHelper(forParent, cb);
        public int ViewDragState { get; private set; }
        private void SetState(int state)
        {
            if (ViewDragState == state) return;
            ViewDragState = state;
            callback.OnViewDragStateChanged(state);
        }
        public void CaptureChildView(View childView, int activePointerId)
        {
            captured = childView;
            callback.OnViewCaptured(childView, activePointerId);
            SetState(StateDragging);
        }
        public bool ShouldInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down) { lastX = ev.GetX(); lastY = ev.GetY(); }
            return ViewDragState == StateDragging;
        }
        public void ProcessTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    lastX = ev.GetX(); lastY = ev.GetY();
                    for (int i = parent.ChildCount - 1; i >= 0; i--)
                    {
                        var c = parent.GetChildAt(i);
                        if (lastX >= c.Left && lastX < c.Right && lastY >= c.Top && lastY < c.Bottom && callback.TryCaptureView(c, 0))
                        {
                            CaptureChildView(c, 0);
                            break;
                        }
                    }
                    break;
                case MotionEventActions.Move when captured != null:
                    var dx = (int)(ev.GetX() - lastX);
                    var dy = (int)(ev.GetY() - lastY);
                    var left = callback.ClampViewPositionHorizontal(captured, captured.Left + dx, dx);
                    var top = callback.ClampViewPositionVertical(captured, captured.Top + dy, dy);
                    var (ddx, ddy) = (left - captured.Left, top - captured.Top);
                    captured.Layout(left, top, left + captured.Width, top + captured.Height);
                    callback.OnViewPositionChanged(captured, left, top, ddx, ddy);
                    lastX = ev.GetX(); lastY = ev.GetY();
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    if (captured != null)
                    {
                        var released = captured;
                        captured = null;
                        callback.OnViewReleased(released, 0, 0);
                    }
                    if (ViewDragState == StateDragging) SetState(StateIdle);
                    break;
            }
        }
        public bool SmoothSlideViewTo(View child, int finalLeft, int finalTop)
        {
            var (dx, dy) = (finalLeft - child.Left, finalTop - child.Top);
            child.Layout(finalLeft, finalTop, finalLeft + child.Width, finalTop + child.Height);
            callback.OnViewPositionChanged(child, finalLeft, finalTop, dx, dy);
            SetState(StateIdle);
            return false;
        }
        public bool ContinueSettling(bool deferCallbacks) => false;

        public abstract class Callback : Java.Lang.Object
        {
            public abstract bool TryCaptureView(View child, int pointerId);
            public virtual void OnViewDragStateChanged(int state) { }
            public virtual void OnViewPositionChanged(View changedView, int left, int top, int dx, int dy) { }
            public virtual void OnViewCaptured(View capturedChild, int activePointerId) { }
            public virtual void OnViewReleased(View releasedChild, float xvel, float yvel) { }
            public virtual int GetViewHorizontalDragRange(View child) => 0;
            public virtual int GetViewVerticalDragRange(View child) => 0;
            public virtual int ClampViewPositionHorizontal(View child, int left, int dx) => 0;
            public virtual int ClampViewPositionVertical(View child, int top, int dy) => 0;
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public bool Refreshing { get; set; }
        public void SetColorSchemeColors(params int[] colors) { }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : ViewGroup
    {
        public TabLayout(Context context) : base(context) { }
    }
}

namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : global::Android.Widget.LinearLayout
    {
        public AppBarLayout(Context context) : base(context) { }
    }
}

namespace Google.Ads.Identifier
{
    /// <summary>There are no Google Play services here: the advertising id is not available.</summary>
    public static class AdvertisingIdClient
    {
        public static Info GetAdvertisingIdInfo(Context context) => throw new global::Android.Gms.Common.GooglePlayServicesNotAvailableException(1);

        public class Info : Java.Lang.Object
        {
            public string Id => null;
            public bool IsLimitAdTrackingEnabled => true;
        }
    }
}

namespace Android.Gms.Common
{
    public class GooglePlayServicesNotAvailableException : Java.Lang.Exception
    {
        public GooglePlayServicesNotAvailableException(int errorCode) : base("Google Play services not available") { ErrorCode = errorCode; }
        public int ErrorCode { get; }
    }

    public class GooglePlayServicesRepairableException : Java.Lang.Exception
    {
        public GooglePlayServicesRepairableException(int connectionStatusCode, string msg, Intent intent) : base(msg) { ConnectionStatusCode = connectionStatusCode; }
        public int ConnectionStatusCode { get; }
    }
}

namespace Firebase.Analytics
{
    /// <summary>Firebase Analytics: events are recorded in <see cref="Events"/> (nothing is sent).</summary>
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        private static readonly List<(string name, Bundle parameters)> events = new List<(string, Bundle)>();
        public static FirebaseAnalytics GetInstance(Context context) => instance;
        public bool CollectionEnabled { get; private set; } = true;
        public void SetAnalyticsCollectionEnabled(bool enabled) => CollectionEnabled = enabled;
        public void LogEvent(string name, Bundle @params)
        {
            if (!CollectionEnabled) return;
            lock (events) events.Add((name, @params));
        }
    }
}

namespace Firebase.Crashlytics
{
    /// <summary>Firebase Crashlytics: keys, logs and exceptions are kept here (nothing is sent).</summary>
    public sealed class FirebaseCrashlytics : Java.Lang.Object
    {
        public static FirebaseCrashlytics Instance { get; } = new FirebaseCrashlytics();
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();
        private readonly List<string> logs = new List<string>();
        private readonly List<Java.Lang.Throwable> exceptions = new List<Java.Lang.Throwable>();
        public bool CollectionEnabled { get; private set; } = true;
        public void SetCrashlyticsCollectionEnabled(bool enabled) => CollectionEnabled = enabled;
        public void SetCustomKey(string key, string value) { lock (keys) keys[key] = value; }
        public void SetCustomKey(string key, bool value) => SetCustomKey(key, value ? "true" : "false");
        public void SetCustomKey(string key, int value) => SetCustomKey(key, value.ToString());
        public void SetCustomKey(string key, long value) => SetCustomKey(key, value.ToString());
        public void SetCustomKey(string key, double value) => SetCustomKey(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public void Log(string message) { lock (logs) logs.Add(message); }
        public void RecordException(Java.Lang.Throwable throwable) { lock (exceptions) exceptions.Add(throwable); }
    }
}

namespace Com.Sonymobile.Home.Resourceprovider
{
    /// <summary>The Sony launcher's badge provider contract.</summary>
    public static class BadgeProviderContract
    {
        public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.sonymobile.home.resourceprovider/badge");
    }

    /// <summary>The launcher's badge provider (the host's): each badge inserted is recorded in <see cref="Sent"/>.</summary>
    public sealed class BadgeProvider : ContentProvider
    {
        internal const string Authority = "com.sonymobile.home.resourceprovider";
        private static readonly List<Badge> sent = new List<Badge>();
        /// <summary>The badges sent, in order: the last is the one the launcher shows.</summary>
        public static IReadOnlyList<Badge> Sent { get { lock (sent) return sent.ToList(); } }

        public sealed class Badge
        {
            public int Count { get; internal set; }
            public string PackageName { get; internal set; }
            public string ActivityName { get; internal set; }
        }

        public override bool OnCreate() => true;

        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            var badge = new Badge { Count = int.Parse(values.GetAsString("badge_count")), PackageName = values.GetAsString("package_name"), ActivityName = values.GetAsString("activity_name") };
            lock (sent) sent.Add(badge);
            Console.WriteLine("I/BadgeProvider: badge " + badge.Count + " " + badge.PackageName + "/" + badge.ActivityName);
            return uri;
        }

        public override Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
        public override string GetType(Android.Net.Uri uri) => null;
        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs) => 0;
        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs) => 0;
    }
}
