// Stand-in for Android (Mono.Android): not the real Mono.Android. android.app: the application,
// activities and services with the lifecycle calls Android would make; notifications, alarms and
// dialogs are recorded (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    /// <summary>What Android does for the program here: creates the classes intents name and runs their lifecycle.</summary>
    internal static class AndroidHost
    {
        private static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        private static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
        private static Type[] appTypes;

        /// <summary>The loaded types of the program (outside this assembly and the framework).</summary>
        internal static IEnumerable<Type> AppTypes
        {
            get
            {
                if (appTypes == null)
                {
                    var list = new List<Type>();
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                    {
                        try { list.AddRange(asm.GetTypes()); }
                        catch (ReflectionTypeLoadException e) { list.AddRange(e.Types.Where(t => t != null)); }
                    }
                    appTypes = list.ToArray();
                }
                return appTypes;
            }
        }

        internal static object Create(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
                return ctor.Invoke(null);
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
        }

        /// <summary>The class an intent names: its Type, or the manifest name / class name it gives.</summary>
        internal static Type Resolve(Intent intent, Type kind)
        {
            var c = intent?.Component;
            if (c == null) return null;
            if (c.Type != null) return c.Type;
            appTypes = null;
            foreach (var t in AppTypes.Where(t => kind.IsAssignableFrom(t) && !t.IsAbstract))
            {
                var name = t.GetCustomAttribute<ActivityAttribute>()?.Name ?? t.GetCustomAttribute<ServiceAttribute>()?.Name
                    ?? t.GetCustomAttribute<BroadcastReceiverAttribute>()?.Name;
                if (name == c.ClassName || t.FullName == c.ClassName || t.Name == c.ClassName || c.ClassName.EndsWith("." + t.Name))
                    return t;
            }
            return null;
        }

        /// <summary>The app's task: its activities, the one shown last.</summary>
        internal static readonly List<Activity> Task = new List<Activity>();

        internal static Activity Top { get { lock (Task) return Task.LastOrDefault(); } }

        /// <summary>Runs an answer later on the thread that asked (the main thread), as Android delivers it.</summary>
        internal static void Post(Action action)
        {
            var context = System.Threading.SynchronizationContext.Current;
            if (context != null) context.Post(_ => action(), null);
            else System.Threading.Tasks.Task.Run(action);
        }

        /// <summary>An activity of the program whose [IntentFilter] takes the implicit intent (see <see cref="Takes"/>).</summary>
        internal static Type Filtered(Intent intent) => intent?.Action == null ? null : AppTypes.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract
            && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => Takes(f, intent)));

        /// <summary>Whether an [IntentFilter] takes the implicit intent: its action, and its data's scheme when the filter names schemes.</summary>
        internal static bool Takes(IntentFilterAttribute f, Intent intent) => f.Actions.Contains(intent.Action) && (f.DataScheme == null && f.DataSchemes == null
            || intent.Data != null && (f.DataScheme == intent.Data.Scheme || f.DataSchemes?.Contains(intent.Data.Scheme) == true));

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            Intents.Add(intent);
            var type = Resolve(intent, typeof(Activity)) ?? (intent.Component == null ? Filtered(intent) : null);
            if (type == null)
            {
                // Another app's screen: the system's own pickers answer as the user would.
                if (requestCode >= 0 && from is Activity caller && SystemScreens.Answer(intent, out var result, out var data))
                {
                    Log("ActivityManager", "System screen for " + intent + ": " + result);
                    Post(() => caller.OnActivityResult(requestCode, result, data));
                    return;
                }
                if (SystemScreens.Browse(intent))
                    return;
                // The phone's own screens (in their own task): the activity under them is paused and stopped; the user backs out of
                // them, and it is restarted and resumed.
                if (SystemScreens.Shows(intent))
                {
                    Log("ActivityManager", "System screen for " + intent + ": backed out");
                    var under = Top;
                    under?.Stop();
                    Post(() =>
                    {
                        if (requestCode >= 0 && from is Activity asker)
                            asker.OnActivityResult(requestCode, Result.Canceled, null);
                        if (under?.IsFinishing == false)
                            under.Show();
                    });
                    return;
                }
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            }
            var mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? default;
            var singleTop = (intent.Flags & ActivityFlags.SingleTop) != 0 || mode == Android.Content.PM.LaunchMode.SingleTop;
            Activity running;
            lock (Task) running = Task.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            if (running != null && ((intent.Flags & ActivityFlags.ClearTop) != 0 || mode == Android.Content.PM.LaunchMode.SingleTask))
            {
                // The activities above the running one finish; it takes the intent unless it is to be made anew.
                List<Activity> above;
                lock (Task) above = Task.Skip(Task.IndexOf(running) + 1).Reverse().ToList();
                foreach (var a in above) a.Finish(false);
                if (singleTop || mode == Android.Content.PM.LaunchMode.SingleTask)
                {
                    running.NewIntent(intent);
                    return;
                }
                running.Finish(false);
            }
            else if (running != null && singleTop && Top == running)
            {
                running.NewIntent(intent);
                return;
            }
            var activity = (Activity)Create(type);
            activity.Intent = intent;
            activity.Caller = from as Activity;
            activity.RequestCode = requestCode;
            var starter = Top;
            starter?.Pause();
            var instrumentation = new Instrumentation();
            instrumentation.CallActivityOnCreate(activity, null);
            if (!activity.IsFinishing)
            {
                instrumentation.CallActivityOnStart(activity);
                instrumentation.CallActivityOnResume(activity);
                if (Top != starter)
                    starter?.Stop();
            }
            else
                activity.Destroy();
        }

        internal static void StopService(Service service)
        {
            lock (services)
            {
                if (!services.TryGetValue(service.GetType(), out var s) || s != service)
                    return;
                services.Remove(service.GetType());
            }
            service.OnDestroy();
        }

        internal static void SendBroadcast(Context from, Intent intent)
        {
            Intents.Add(intent);
            var context = from.ApplicationContext;
            var type = Resolve(intent, typeof(BroadcastReceiver));
            if (type != null)
            {
                ((BroadcastReceiver)Create(type)).OnReceive(context, intent);
                return;
            }
            if (intent.Component != null)
                return;
            List<BroadcastReceiver> hit;
            lock (receivers)
                hit = receivers.Where(r => r.filter.Matches(intent)).Select(r => r.receiver).ToList();
            foreach (var t in AppTypes.Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract))
                if (t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                    hit.Add((BroadcastReceiver)Create(t));
            foreach (var r in hit)
                r.OnReceive(context, new Intent(intent));
        }

        internal static Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((receiver, filter));
            return null;
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
            {
                if (receivers.RemoveAll(r => r.receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }

        internal static readonly List<Intent> Intents = new List<Intent>();

        internal static void Log(string tag, string message) => Console.WriteLine("I/" + tag + ": " + message);
    }

    /// <summary>android.app.Instrumentation: how a host drives the lifecycle of the program's classes.</summary>
    public class Instrumentation : Java.Lang.Object
    {
        public virtual void CallApplicationOnCreate(Application app) => app.OnCreate();
        public virtual void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            lock (AndroidHost.Task) if (!AndroidHost.Task.Contains(activity)) AndroidHost.Task.Add(activity);
            Activity.Current = activity;
            activity.OnCreate(icicle);
        }
        public virtual void CallActivityOnStart(Activity activity) { activity.Started = true; activity.OnStart(); }
        public virtual void CallActivityOnResume(Activity activity) { Activity.Current = activity; activity.Resumed = true; activity.OnResume(); }
        /// <summary>The intents the program sent (activities, services, broadcasts), in order.</summary>
        public static IReadOnlyList<Intent> SentIntents { get { lock (AndroidHost.Intents) return AndroidHost.Intents.ToList(); } }
    }

    [Register("android/app/Application")]
    public class Application : ContextWrapper
    {
        private static Context current;
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { current = this; }
        /// <summary>The application's context (the Application object once created).</summary>
        public static Context Context => current ??= new DefaultApplicationContext();
        public static string ProcessName => Context.PackageName;
        public override Context ApplicationContext => this;
        public virtual void OnCreate() { }
        private readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks>();
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Add(callback); }
        /// <summary>Tells the registered callbacks what an activity's lifecycle went through.</summary>
        internal void DispatchActivityLifecycle(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] callbacks;
            lock (lifecycleCallbacks) callbacks = lifecycleCallbacks.ToArray();
            foreach (var c in callbacks) call(c);
        }

        private sealed class DefaultApplicationContext : ContextWrapper { }
    }

    public interface IActivityLifecycleCallbacks : IJavaObject
    {
        void OnActivityCreated(Activity activity, Bundle savedInstanceState);
        void OnActivityStarted(Activity activity);
        void OnActivityResumed(Activity activity);
        void OnActivityPaused(Activity activity);
        void OnActivityStopped(Activity activity);
        void OnActivitySaveInstanceState(Activity activity, Bundle outState);
        void OnActivityDestroyed(Activity activity);
    }

    [Register("android/app/Activity")]
    public class Activity : Android.Views.ContextThemeWrapper
    {
        private bool destroyed;
        private Result resultCode = Result.Canceled;
        private Intent resultData;

        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal static Activity Current;
        internal Activity Caller;
        internal int RequestCode = -1;

        public override Context ApplicationContext => Application.Context;
        public Application Application => Application.Context as Application;
        public Intent Intent { get; set; } = new Intent(Intent.ActionMain);
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => destroyed;
        public virtual Android.Views.Window Window { get; } = new Android.Views.Window();
        public Android.Views.View CurrentFocus => null;
        public virtual FragmentManager FragmentManager { get; } = new FragmentManager();

        protected internal virtual void OnCreate(Bundle savedInstanceState) => Application?.DispatchActivityLifecycle(c => c.OnActivityCreated(this, savedInstanceState));
        protected internal virtual void OnStart() => Application?.DispatchActivityLifecycle(c => c.OnActivityStarted(this));
        protected internal virtual void OnResume() { Activity.Current = this; Application?.DispatchActivityLifecycle(c => c.OnActivityResumed(this)); }
        protected internal virtual void OnPause() => Application?.DispatchActivityLifecycle(c => c.OnActivityPaused(this));
        protected internal virtual void OnStop() => Application?.DispatchActivityLifecycle(c => c.OnActivityStopped(this));
        protected internal virtual void OnDestroy() => Application?.DispatchActivityLifecycle(c => c.OnActivityDestroyed(this));
        protected internal virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnWindowAttributesChanged(Android.Views.WindowManagerLayoutParams @params) { }
        public virtual bool DispatchTouchEvent(Android.Views.MotionEvent ev) => true;

        internal bool Started, Resumed;

        internal void Pause()
        {
            if (!Resumed) return;
            Resumed = false;
            OnPause();
        }

        internal void Stop()
        {
            Pause();
            if (!Started) return;
            Started = false;
            OnStop();
        }

        /// <summary>Brought to the front again: started if stopped, then resumed.</summary>
        internal void Show()
        {
            if (!Started) { Started = true; OnStart(); }
            if (!Resumed) { Current = this; Resumed = true; OnResume(); }
        }

        /// <summary>An intent for this running activity (launch modes): OnNewIntent, then shown again.</summary>
        internal void NewIntent(Intent intent)
        {
            var top = AndroidHost.Top;
            if (top != this) top?.Pause();
            Pause();
            OnNewIntent(intent);
            Show();
        }

        internal void Destroy()
        {
            if (destroyed) return;
            destroyed = true;
            lock (AndroidHost.Task) AndroidHost.Task.Remove(this);
            OnDestroy();
            if (Current == this) Current = AndroidHost.Top;
        }

        public virtual void Finish() => Finish(true);

        /// <summary>Finishes the activity; the one below comes back to the front unless the system clears several at once.</summary>
        internal void Finish(bool showBelow)
        {
            if (IsFinishing) return;
            IsFinishing = true;
            var wasTop = AndroidHost.Top == this;
            Pause();
            lock (AndroidHost.Task) AndroidHost.Task.Remove(this);
            if (RequestCode >= 0)
                Caller?.OnActivityResult(RequestCode, resultCode, resultData);
            // The activity below comes back to the front.
            if (showBelow && wasTop && AndroidHost.Top is Activity below)
                below.Show();
            else if (Current == this)
                Current = null;
            Stop();
            Destroy();
        }

        public virtual void FinishAffinity() => Finish();
        public void SetResult(Result resultCode) => this.resultCode = resultCode;
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode);
        public virtual T FindViewById<T>(int id) where T : Android.Views.View => null;
        /// <summary>Runs at once on the main thread; from another thread, posted to it (as Android does).</summary>
        public void RunOnUiThread(Action action)
        {
            if (Android.OS.Looper.MyLooper() == Android.OS.Looper.MainLooper || Android.OS.Looper.MainContext == null) action();
            else new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(action);
        }
        /// <summary>The system's dialog asks the user (see PackageManager.Request); the answer comes back later, on the main thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = permissions.Select(Android.Content.PM.PackageManager.Request).ToArray();
            AndroidHost.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }
        /// <summary>True for a permission the user denied once (and may still be asked for again).</summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => Android.Content.PM.PackageManager.Answer(permission) == "denied";
        public bool RequestWindowFeature(Android.Views.WindowFeatures featureId) => true;
    }

    [Register("android/app/Service")]
    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        public override Context ApplicationContext => Application.Context;
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
        public virtual void OnTaskRemoved(Intent rootIntent) { }
        public abstract IBinder OnBind(Intent intent);
        public void StopSelf() => AndroidHost.StopService(this);
    }

    public enum StartCommandResult { Sticky = 1, NotSticky = 2 }

    [Flags]
    public enum StartCommandFlags { }

    /// <summary>android.app.IntentService: each start is handled on a worker, one at a time, then the service stops.</summary>
    public abstract class IntentService : Service
    {
        private readonly object gate = new object();
        private Task queue = Task.CompletedTask;
        private int pending;
        protected IntentService() { }
        protected abstract void OnHandleIntent(Intent intent);
        public override IBinder OnBind(Intent intent) => null;
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            lock (gate)
            {
                pending++;
                queue = queue.ContinueWith(_ =>
                {
                    try { OnHandleIntent(intent); }
                    catch (Exception e) { Console.Error.WriteLine("E/" + GetType().Name + ": " + e); }
                    lock (gate)
                    {
                        if (--pending == 0)
                            StopSelf();
                    }
                }, TaskScheduler.Default);
            }
            return StartCommandResult.NotSticky;
        }
    }

    /// <summary>android.app.Notification: what was built, kept for NotificationManager's record.</summary>
    public class Notification : Java.Lang.Object, IParcelable
    {
        public string ChannelId { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public string ContentInfo { get; internal set; }
        public int SmallIcon { get; internal set; }
        public PendingIntent ContentIntent { get; set; }
        public NotificationFlags Flags { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public long When { get; set; }
        public Bundle Extras { get; } = new Bundle();
        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
    }

    [Flags]
    public enum NotificationFlags { OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4 }

    public enum NotificationImportance { Low = 2, High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) : this(id, name?.ToString(), importance) { }
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Group { get; set; }
        public Android.Net.Uri Sound { get; private set; }
        public long[] VibrationPattern { get; private set; }
        private bool lights;
        private bool showBadge = true;
        public void EnableLights(bool lights) => this.lights = lights;
        public void EnableVibration(bool vibration) { if (!vibration) VibrationPattern = null; else VibrationPattern ??= new long[0]; }
        public void SetShowBadge(bool showBadge) => this.showBadge = showBadge;
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) => Sound = sound;

        internal System.Xml.Linq.XElement ToXml() => new System.Xml.Linq.XElement("channel",
            new System.Xml.Linq.XAttribute("id", Id), new System.Xml.Linq.XAttribute("name", Name ?? ""),
            new System.Xml.Linq.XAttribute("importance", (int)Importance), new System.Xml.Linq.XAttribute("group", Group ?? ""),
            new System.Xml.Linq.XAttribute("sound", Sound?.ToString() ?? ""),
            new System.Xml.Linq.XAttribute("vibration", VibrationPattern == null ? "" : "[" + string.Join(",", VibrationPattern) + "]"),
            new System.Xml.Linq.XAttribute("lights", lights), new System.Xml.Linq.XAttribute("badge", showBadge));

        internal static NotificationChannel FromXml(System.Xml.Linq.XElement e)
        {
            var c = new NotificationChannel((string)e.Attribute("id"), (string)e.Attribute("name"), (NotificationImportance)(int)e.Attribute("importance"));
            c.Group = (string)e.Attribute("group") == "" ? null : (string)e.Attribute("group");
            c.Sound = (string)e.Attribute("sound") == "" ? null : Android.Net.Uri.Parse((string)e.Attribute("sound"));
            var v = ((string)e.Attribute("vibration")).Trim('[', ']');
            c.VibrationPattern = (string)e.Attribute("vibration") == "" ? null : v.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();
            c.lights = (bool)e.Attribute("lights");
            c.showBadge = (bool)e.Attribute("badge");
            return c;
        }
    }

    public class NotificationChannelGroup : Java.Lang.Object
    {
        public NotificationChannelGroup(string id, string name) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
    }

    /// <summary>android.app.NotificationManager: posted notifications and channels are recorded here.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        private static readonly Dictionary<(string, int), Notification> posted = new Dictionary<(string, int), Notification>();
        /// <summary>The notifications showing now, by tag and id.</summary>
        public static IReadOnlyDictionary<(string tag, int id), Notification> Posted { get { lock (posted) return new Dictionary<(string, int), Notification>(posted); } }
        private static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        private static readonly Dictionary<string, NotificationChannelGroup> groups = new Dictionary<string, NotificationChannelGroup>();
        internal static IEnumerable<NotificationChannel> ChannelList { get { lock (channels) { Load(); return channels.Values.ToList(); } } }

        internal static void Post(string tag, int id, Notification notification)
        {
            lock (posted) posted[(tag, id)] = notification;
            Console.WriteLine("I/NotificationManager: notify " + id + " " + notification.ContentTitle + " " + notification.ContentText);
        }
        public void Notify(string tag, int id, Notification notification) => Post(tag, id, notification);
        public void Cancel(string tag, int id) { lock (posted) posted.Remove((tag, id)); }
        public bool AreNotificationsEnabled() => true;

        public Android.Service.Notification.StatusBarNotification[] GetActiveNotifications()
        {
            lock (posted)
                return posted.Select(kv => new Android.Service.Notification.StatusBarNotification(kv.Key.Item1, kv.Key.Item2, kv.Value)).ToArray();
        }

        /// <summary>An existing channel keeps its settings; only its name (and a group it lacks) change, as on Android.</summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels)
            {
                Load();
                if (channels.TryGetValue(channel.Id, out var old)) { old.Name = channel.Name; old.Group ??= channel.Group; }
                else channels[channel.Id] = channel;
                Save();
            }
        }
        public void CreateNotificationChannelGroup(NotificationChannelGroup group) { lock (channels) { Load(); groups[group.Id] = group; Save(); } }
        public void DeleteNotificationChannel(string channelId) { lock (channels) { Load(); channels.Remove(channelId); Save(); } }
        public void DeleteNotificationChannelGroup(string groupId) { lock (channels) { Load(); groups.Remove(groupId); foreach (var c in channels.Values.Where(c => c.Group == groupId).ToList()) channels.Remove(c.Id); Save(); } }
        public NotificationChannel GetNotificationChannel(string channelId) { lock (channels) { Load(); return channels.TryGetValue(channelId, out var c) ? c : null; } }
        public IList<NotificationChannel> NotificationChannels => ChannelList.ToList();
        public IList<NotificationChannelGroup> NotificationChannelGroups { get { lock (channels) { Load(); return groups.Values.ToList(); } } }

        /// <summary>Channels and groups are kept in the data folder's notification_channels.xml, as Android keeps them across starts.</summary>
        private static string ChannelsPath => System.IO.Path.Combine(Context.DataRoot, "notification_channels.xml");
        private static string loadedPath;

        private static void Load()
        {
            var path = ChannelsPath;
            if (path == loadedPath) return;
            loadedPath = path;
            channels.Clear();
            groups.Clear();
            if (!System.IO.File.Exists(path)) return;
            var root = System.Xml.Linq.XDocument.Load(path).Root;
            foreach (var e in root.Elements("group"))
                groups[(string)e.Attribute("id")] = new NotificationChannelGroup((string)e.Attribute("id"), (string)e.Attribute("name"));
            foreach (var e in root.Elements("channel"))
                channels[(string)e.Attribute("id")] = NotificationChannel.FromXml(e);
        }

        private static void Save() => new System.Xml.Linq.XDocument(new System.Xml.Linq.XElement("notification_channels",
            groups.Values.Select(g => new System.Xml.Linq.XElement("group", new System.Xml.Linq.XAttribute("id", g.Id), new System.Xml.Linq.XAttribute("name", g.Name ?? ""))),
            channels.Values.Select(c => c.ToXml()))).Save(ChannelsPath);
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

    public sealed class PendingIntent : Java.Lang.Object, IParcelable
    {
        private enum Kind { Activity, Broadcast, Service }
        private readonly Context context;
        private readonly Kind kind;
        private PendingIntent(Context context, int requestCode, Intent intent, Kind kind, PendingIntentFlags flags)
        {
            this.context = context; this.kind = kind; RequestCode = requestCode; Intent = intent; Flags = flags;
        }
        public int RequestCode { get; }
        public Intent Intent { get; }
        public PendingIntentFlags Flags { get; }
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, Kind.Activity, flags);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, Kind.Broadcast, flags);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, Kind.Service, flags);
        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
    }

    public enum AlarmType { RtcWakeup = 0, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    /// <summary>android.app.AlarmManager: alarms are recorded (the program's process does not stay to see them go off).</summary>
    public class AlarmManager : Java.Lang.Object
    {
        private static readonly List<Alarm> alarms = new List<Alarm>();
        /// <summary>The alarms set and not cancelled.</summary>
        public static IReadOnlyList<Alarm> Alarms { get { lock (alarms) return alarms.ToList(); } }

        public sealed class Alarm
        {
            public AlarmType Type { get; internal set; }
            public long TriggerAtMillis { get; internal set; }
            public long IntervalMillis { get; internal set; }
            public PendingIntent Operation { get; internal set; }
        }

        internal static void Remove(PendingIntent operation)
        {
            lock (alarms)
                alarms.RemoveAll(a => a.Operation == operation || (a.Operation.RequestCode == operation.RequestCode
                    && a.Operation.Intent?.Component?.ClassName == operation.Intent?.Component?.ClassName && a.Operation.Intent?.Action == operation.Intent?.Action));
        }

        private void Add(AlarmType type, long triggerAtMillis, long interval, PendingIntent operation)
        {
            Remove(operation);
            lock (alarms) alarms.Add(new Alarm { Type = type, TriggerAtMillis = triggerAtMillis, IntervalMillis = interval, Operation = operation });
        }

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, 0, operation);
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, 0, operation);
        public void Cancel(PendingIntent operation) => Remove(operation);
    }

    public class ActivityManager : Java.Lang.Object
    {
        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            var gc = GC.GetGCMemoryInfo();
            outInfo.TotalMem = gc.TotalAvailableMemoryBytes;
            outInfo.AvailMem = gc.TotalAvailableMemoryBytes - gc.MemoryLoadBytes;
            outInfo.Threshold = gc.HighMemoryLoadThresholdBytes;
            outInfo.LowMemory = outInfo.AvailMem < outInfo.Threshold / 10;
        }
        public IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo>
        {
            new RunningAppProcessInfo { ProcessName = Application.Context.PackageName, Pid = System.Environment.ProcessId, Importance = Importance.Foreground },
        };
        /// <summary>The app's task while it holds activities.</summary>
        public IList<AppTask> AppTasks { get { lock (AndroidHost.Task) return AndroidHost.Task.Count == 0 ? new List<AppTask>() : new List<AppTask> { new AppTask() }; } }

        public class MemoryInfo : Java.Lang.Object
        {
            public long AvailMem;
            public long TotalMem;
            public long Threshold;
            public bool LowMemory;
        }

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public string ProcessName;
            public int Pid;
            public Importance Importance;
        }

        public class AppTask : Java.Lang.Object
        {
            /// <summary>Finishes every activity of the task, the one shown first.</summary>
            public void FinishAndRemoveTask()
            {
                for (var top = AndroidHost.Top; top != null; top = AndroidHost.Top)
                {
                    top.Finish(false);
                    lock (AndroidHost.Task) AndroidHost.Task.Remove(top);
                }
                AndroidHost.Log("ActivityManager", "The app's task is finished and removed");
            }
        }
    }

    public enum Importance { Foreground = 100, ForegroundService = 125 }

    /// <summary>android.app.Dialog: shown dialogs are recorded in <see cref="Shown"/>.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private static readonly List<Dialog> shown = new List<Dialog>();
        public static IReadOnlyList<Dialog> Shown { get { lock (shown) return shown.ToList(); } }
        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public string TitleText { get; private set; }
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public virtual void SetTitle(string title) => TitleText = title;
        public void SetCancelable(bool flag) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
        private IDialogInterfaceOnCancelListener cancelListener;
        private IDialogInterfaceOnDismissListener dismissListener;
        public virtual void Show()
        {
            IsShowing = true;
            lock (shown) shown.Add(this);
            Console.WriteLine("I/Dialog: " + GetType().Name + " " + TitleText);
        }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            lock (shown) shown.Remove(this);
            dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Cancel()
        {
            cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    /// <summary>
    /// android.app.AlertDialog: the user answers through <see cref="GetButton"/>(which).PerformClick(), a tap on a
    /// list row through <see cref="ClickItem"/>, and types into the EditText of <see cref="View"/>; each closes the dialog.
    /// </summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener)> buttons =
            new Dictionary<int, (string, EventHandler<DialogClickEventArgs>, IDialogInterfaceOnClickListener)>();
        private EventHandler<DialogClickEventArgs> itemHandler;
        private IDialogInterfaceOnClickListener itemListener;
        protected AlertDialog(Context context) : base(context) { }
        public string MessageText { get; private set; }
        public void SetMessage(string message) => MessageText = message;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler, null);
        /// <summary>The view set on the dialog (an input field, a layout).</summary>
        public Android.Views.View View { get; private set; }
        public void SetView(Android.Views.View view) => View = view;
        /// <summary>The rows of a list dialog.</summary>
        public IReadOnlyList<string> Items { get; private set; } = new string[0];

        /// <summary>The dialog's button: its text, and a click that answers with it and closes the dialog.</summary>
        public Android.Widget.Button GetButton(int whichButton)
        {
            if (!buttons.TryGetValue(whichButton, out var b)) return null;
            var button = new Android.Widget.Button(Context) { Text = b.text };
            button.Click += (sender, e) => Answer(whichButton, b.handler, b.listener);
            return button;
        }

        /// <summary>A tap on row <paramref name="which"/> of a list dialog: its handler gets the row, and the dialog closes.</summary>
        public void ClickItem(int which) => Answer(which, itemHandler, itemListener);

        private void Answer(int which, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener)
        {
            handler?.Invoke(this, new DialogClickEventArgs(which));
            listener?.OnClick(this, which);
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private string title, message;
            private bool cancelable = true;
            private IDialogInterfaceOnCancelListener cancelListener;
            private IDialogInterfaceOnDismissListener dismissListener;
            private readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>, IDialogInterfaceOnClickListener)> buttons =
                new Dictionary<int, (string, EventHandler<DialogClickEventArgs>, IDialogInterfaceOnClickListener)>();
            private Android.Views.View view;
            private string[] items;
            private EventHandler<DialogClickEventArgs> itemHandler;
            private IDialogInterfaceOnClickListener itemListener;
            public Builder(Context context) { this.context = context; }
            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) => this;
            public Builder SetView(Android.Views.View view) { this.view = view; return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; itemHandler = handler; itemListener = null; return this; }
            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener) { this.items = items; itemHandler = null; itemListener = listener; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { cancelListener = listener; return this; }
            private Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener) { buttons[which] = (text, handler, listener); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonPositive, text, handler, null);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogInterface.ButtonPositive, text, null, listener);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNegative, text, handler, null);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNeutral, text, handler, null);
            public AlertDialog Create()
            {
                var d = new AlertDialog(context);
                d.SetTitle(title);
                d.SetMessage(message);
                d.SetCancelable(cancelable);
                if (cancelListener != null) d.SetOnCancelListener(cancelListener);
                if (dismissListener != null) d.SetOnDismissListener(dismissListener);
                foreach (var kv in buttons) d.buttons[kv.Key] = kv.Value;
                d.SetView(view);
                if (items != null) { d.Items = items.ToList(); d.itemHandler = itemHandler; d.itemListener = itemListener; }
                return d;
            }
            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public int Progress { get; set; }
        public int Max { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public string ProgressNumberFormat { get; private set; } = "%1d/%2d";
        public Java.Text.NumberFormat ProgressPercentFormat { get; private set; }
        public void SetProgressNumberFormat(string format) => ProgressNumberFormat = format;
        public void SetProgressPercentFormat(Java.Text.NumberFormat format) => ProgressPercentFormat = format;
    }

    public enum ProgressDialogStyle { Horizontal = 1 }

    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        public Bundle Arguments { get; set; }
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager { get; internal set; }
        public string Tag { get; internal set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnAttach(Context context) { }
        public virtual void OnResume() { }
        public virtual void OnStart() { }
        public virtual void OnStop() { }
    }

    /// <summary>android.app.DialogFragment: Show creates the dialog (OnCreateDialog) and shows it.</summary>
    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public DialogFragment() { }
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) { FragmentManager?.Remove(this); }
        public virtual void Show(FragmentManager manager, string tag)
        {
            FragmentManager = manager;
            Tag = tag;
            Activity = manager.Activity ?? Activity.Current;
            manager.Add(this);
            OnAttach(Activity);
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            Dialog?.SetOnCancelListener(this);
            Dialog?.SetOnDismissListener(this);
            OnStart();
            OnResume();
            Dialog?.Show();
        }
        public virtual void Dismiss() { Dialog?.Dismiss(); FragmentManager?.Remove(this); }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> fragments = new List<Fragment>();
        internal Activity Activity => Activity.Current;
        internal void Add(Fragment f) { lock (fragments) fragments.Add(f); }
        internal void Remove(Fragment f) { lock (fragments) fragments.Remove(f); }
        public Fragment FindFragmentByTag(string tag) { lock (fragments) return fragments.LastOrDefault(f => f.Tag == tag); }
        public T FindFragmentByTag<T>(string tag) where T : Fragment => FindFragmentByTag(tag) as T;
    }
}
