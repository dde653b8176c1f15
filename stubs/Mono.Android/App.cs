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
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    /// <summary>What Android does for the program here: creates the classes intents name and runs their lifecycle.</summary>
    internal static class AndroidHost
    {
        private static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        private static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
        private static int startId;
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

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            Intents.Add(intent);
            var type = Resolve(intent, typeof(Activity));
            if (type == null)
            {
                Log("ActivityManager", "No activity for " + intent);
                return;
            }
            var activity = (Activity)Create(type);
            activity.Intent = intent;
            activity.Caller = from as Activity;
            activity.RequestCode = requestCode;
            var instrumentation = new Instrumentation();
            instrumentation.CallActivityOnCreate(activity, null);
            if (!activity.IsFinishing)
            {
                instrumentation.CallActivityOnStart(activity);
                instrumentation.CallActivityOnResume(activity);
            }
            else
                activity.Destroy();
        }

        internal static ComponentName StartService(Context from, Intent intent)
        {
            Intents.Add(intent);
            var type = Resolve(intent, typeof(Service));
            if (type == null)
                return null;
            Service service;
            lock (services)
            {
                if (!services.TryGetValue(type, out service))
                {
                    services[type] = service = (Service)Create(type);
                    service.OnCreate();
                }
            }
            service.OnStartCommand(intent, 0, System.Threading.Interlocked.Increment(ref startId));
            return intent.Component;
        }

        internal static bool StopService(Intent intent)
        {
            var type = Resolve(intent, typeof(Service));
            Service service;
            lock (services)
            {
                if (type == null || !services.TryGetValue(type, out service))
                    return false;
                services.Remove(type);
            }
            service.OnDestroy();
            return true;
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
        public virtual void CallActivityOnCreate(Activity activity, Bundle icicle) { Activity.Current = activity; activity.OnCreate(icicle); }
        public virtual void CallActivityOnStart(Activity activity) => activity.OnStart();
        public virtual void CallActivityOnResume(Activity activity) { Activity.Current = activity; activity.OnResume(); }
        public virtual void CallActivityOnPause(Activity activity) => activity.OnPause();
        public virtual void CallActivityOnStop(Activity activity) => activity.OnStop();
        public virtual void CallActivityOnDestroy(Activity activity) => activity.Destroy();
        public virtual void CallActivityOnNewIntent(Activity activity, Intent intent) => activity.OnNewIntent(intent);
        /// <summary>The intents the program sent (activities, services, broadcasts), in order.</summary>
        public static IReadOnlyList<Intent> SentIntents { get { lock (AndroidHost.Intents) return AndroidHost.Intents.ToList(); } }
    }

    [Register("android/app/Application")]
    public class Application : ContextWrapper
    {
        private static Context current;
        public Application() { current = this; }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { current = this; }
        /// <summary>The application's context (the Application object once created).</summary>
        public static Context Context => current ??= new DefaultApplicationContext();
        public static string ProcessName => Context.PackageName;
        public static Handler SynchronizationContextHandler => new Handler(Looper.MainLooper);
        public override Context ApplicationContext => this;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory(TrimMemory level) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        private readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks>();
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Remove(callback); }
        /// <summary>Tells the registered callbacks what an activity's lifecycle went through.</summary>
        internal void DispatchActivityLifecycle(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] callbacks;
            lock (lifecycleCallbacks) callbacks = lifecycleCallbacks.ToArray();
            foreach (var c in callbacks) call(c);
        }

        private sealed class DefaultApplicationContext : ContextWrapper { }
    }

    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }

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
        public bool IsChangingConfigurations => false;
        public bool IsTaskRoot => Caller == null;
        public virtual Android.Views.Window Window { get; } = new Android.Views.Window();
        public Android.Views.View CurrentFocus => null;
        public virtual FragmentManager FragmentManager { get; } = new FragmentManager();
        public ComponentName ComponentName => new ComponentName(this, GetType());
        public ComponentName CallingActivity => Caller == null ? null : new ComponentName(Caller, Caller.GetType());
        public string CallingPackage => Caller?.PackageName;
        public string LocalClassName => GetType().Name;
        public Android.Views.WindowManagerLayoutParams WindowManagerLayoutParams => Window.Attributes;
        public virtual Android.Views.IWindowManager WindowManager => Window.WindowManager;
        public virtual Android.Views.MenuInflater MenuInflater => new Android.Views.MenuInflater();
        public virtual ActionBar ActionBar => null;
        public Android.Views.View Content { get; private set; }
        public string Title { get; set; }
        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState) => Application?.DispatchActivityLifecycle(c => c.OnActivityCreated(this, savedInstanceState));
        protected internal virtual void OnStart() => Application?.DispatchActivityLifecycle(c => c.OnActivityStarted(this));
        protected internal virtual void OnRestart() { }
        protected internal virtual void OnResume() { Activity.Current = this; Application?.DispatchActivityLifecycle(c => c.OnActivityResumed(this)); }
        protected internal virtual void OnPostResume() { }
        protected internal virtual void OnPause() => Application?.DispatchActivityLifecycle(c => c.OnActivityPaused(this));
        protected internal virtual void OnStop() => Application?.DispatchActivityLifecycle(c => c.OnActivityStopped(this));
        protected internal virtual void OnDestroy() => Application?.DispatchActivityLifecycle(c => c.OnActivityDestroyed(this));
        protected internal virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnUserLeaveHint() { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnWindowAttributesChanged(Android.Views.WindowManagerLayoutParams @params) { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnDetachedFromWindow() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory(TrimMemory level) { }
        public virtual bool OnCreateOptionsMenu(Android.Views.IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(Android.Views.IMenuItem item) => false;
        public virtual bool OnKeyDown(Android.Views.Keycode keyCode, Android.Views.KeyEvent e) => false;
        public virtual bool DispatchTouchEvent(Android.Views.MotionEvent ev) => true;
        public virtual bool DispatchKeyEvent(Android.Views.KeyEvent e) => true;
        public virtual bool OnTouchEvent(Android.Views.MotionEvent e) => false;

        internal void Destroy()
        {
            if (destroyed) return;
            destroyed = true;
            OnDestroy();
            if (Current == this) Current = Caller;
        }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Caller?.OnActivityResult(RequestCode, resultCode, resultData);
            if (Current == this)
            {
                OnPause();
                OnStop();
                Destroy();
            }
        }

        public virtual void FinishAffinity() => Finish();
        public virtual void FinishAndRemoveTask() => Finish();
        public bool MoveTaskToBack(bool nonRoot) => true;
        public void SetResult(Result resultCode) => this.resultCode = resultCode;
        public void SetResult(Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode);
        public virtual void StartActivityForResult(Intent intent, int requestCode, Bundle options) => StartActivityForResult(intent, requestCode);
        public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public virtual void SetContentView(int layoutResID) { }
        public virtual void SetContentView(Android.Views.View view) { Content = view; }
        public virtual void SetTheme(int resid) { }
        public void SetTitle(int titleId) => Title = GetString(titleId);
        public void SetFinishOnTouchOutside(bool finish) { }
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public void Recreate() { }
        public virtual Android.Views.View FindViewById(int id) => null;
        public virtual T FindViewById<T>(int id) where T : Android.Views.View => null;
        public void RunOnUiThread(Action action) => action();
        public void RunOnUiThread(Java.Lang.IRunnable action) => action.Run();
        public void RequestPermissions(string[] permissions, int requestCode) =>
            OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => CheckSelfPermission(p)).ToArray());
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        public bool RequestWindowFeature(Android.Views.WindowFeatures featureId) => true;
        public virtual Intent ParentActivityIntent => null;
        public Android.Content.PM.ActivityInfo GetActivityInfo() => new Android.Content.PM.ActivityInfo();
    }

    public class ActionBar : Java.Lang.Object
    {
        public void Hide() { }
        public void Show() { }
    }

    [Register("android/app/Service")]
    public abstract class Service : ContextWrapper
    {
        protected Service() { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override Context ApplicationContext => Application.Context;
        public Application Application => Application.Context as Application;
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnDestroy() { }
        public virtual void OnTaskRemoved(Intent rootIntent) { }
        public virtual void OnLowMemory() { }
        public abstract IBinder OnBind(Intent intent);
        public virtual bool OnUnbind(Intent intent) => false;
        public void StopSelf() => AndroidHost.StopService(this);
        public void StopSelf(int startId) => AndroidHost.StopService(this);
        public bool StopSelfResult(int startId) { AndroidHost.StopService(this); return true; }
        public void StartForeground(int id, Notification notification) => NotificationManager.Post(null, id, notification);
        public void StartForeground(int id, Notification notification, Android.Content.PM.ForegroundService type) => StartForeground(id, notification);
        public void StopForeground(bool removeNotification) { }
        public void StopForeground(StopForegroundFlags flags) { }
    }

    public enum StopForegroundFlags { Remove = 1, Detach = 2 }

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    /// <summary>android.app.IntentService: each start is handled on a worker, one at a time, then the service stops.</summary>
    public abstract class IntentService : Service
    {
        private readonly object gate = new object();
        private Task queue = Task.CompletedTask;
        private int pending;
        protected IntentService() { }
        protected IntentService(string name) { }
        protected IntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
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
        public string Group { get; internal set; }
        public int SmallIcon { get; internal set; }
        public int Number { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public PendingIntent DeleteIntent { get; set; }
        public NotificationFlags Flags { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public long When { get; set; }
        public Bundle Extras { get; } = new Bundle();
        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
    }

    [Flags]
    public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32, ForegroundService = 64 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) : this(id, name?.ToString(), importance) { }
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; set; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        public int LightColor { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public Android.Net.Uri Sound { get; private set; }
        public long[] VibrationPattern { get; private set; }
        public bool ShouldVibrate() => VibrationPattern != null;
        public bool ShouldShowLights() => lights;
        public bool CanShowBadge() => showBadge;
        private bool lights;
        private bool showBadge = true;
        public void EnableLights(bool lights) => this.lights = lights;
        public void EnableVibration(bool vibration) { if (!vibration) VibrationPattern = null; else VibrationPattern ??= new long[0]; }
        public void SetShowBadge(bool showBadge) => this.showBadge = showBadge;
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) => Sound = sound;
        public void SetVibrationPattern(long[] pattern) => VibrationPattern = pattern;
        public void SetBypassDnd(bool bypassDnd) { }
    }

    public class NotificationChannelGroup : Java.Lang.Object
    {
        public NotificationChannelGroup(string id, Java.Lang.ICharSequence name) : this(id, name?.ToString()) { }
        public NotificationChannelGroup(string id, string name) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public IList<NotificationChannel> Channels => NotificationManager.ChannelList.Where(c => c.Group == Id).ToList();
    }

    /// <summary>android.app.NotificationManager: posted notifications and channels are recorded here.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        public const string ActionNotificationPolicyAccessGrantedChanged = "android.app.action.NOTIFICATION_POLICY_ACCESS_GRANTED_CHANGED";
        private static readonly Dictionary<(string, int), Notification> posted = new Dictionary<(string, int), Notification>();
        private static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        private static readonly Dictionary<string, NotificationChannelGroup> groups = new Dictionary<string, NotificationChannelGroup>();
        internal static IEnumerable<NotificationChannel> ChannelList { get { lock (channels) return channels.Values.ToList(); } }

        /// <summary>The notifications showing now, by tag and id.</summary>
        public static IReadOnlyDictionary<(string tag, int id), Notification> Posted { get { lock (posted) return new Dictionary<(string, int), Notification>(posted); } }

        internal static void Post(string tag, int id, Notification notification)
        {
            lock (posted) posted[(tag, id)] = notification;
            Console.WriteLine("I/NotificationManager: notify " + id + " " + notification.ContentTitle + " " + notification.ContentText);
        }

        public void Notify(int id, Notification notification) => Post(null, id, notification);
        public void Notify(string tag, int id, Notification notification) => Post(tag, id, notification);
        public void Cancel(int id) { lock (posted) posted.Remove((null, id)); }
        public void Cancel(string tag, int id) { lock (posted) posted.Remove((tag, id)); }
        public void CancelAll() { lock (posted) posted.Clear(); }
        public bool AreNotificationsEnabled() => true;
        public NotificationImportance Importance => NotificationImportance.Default;
        public bool IsNotificationPolicyAccessGranted => true;

        public Android.Service.Notification.StatusBarNotification[] GetActiveNotifications()
        {
            lock (posted)
                return posted.Select(kv => new Android.Service.Notification.StatusBarNotification(kv.Key.Item1, kv.Key.Item2, kv.Value)).ToArray();
        }

        public void CreateNotificationChannel(NotificationChannel channel) { lock (channels) channels[channel.Id] = channel; }
        public void CreateNotificationChannels(IList<NotificationChannel> list) { foreach (var c in list) CreateNotificationChannel(c); }
        public void CreateNotificationChannelGroup(NotificationChannelGroup group) { lock (groups) groups[group.Id] = group; }
        public void CreateNotificationChannelGroups(IList<NotificationChannelGroup> list) { foreach (var g in list) CreateNotificationChannelGroup(g); }
        public void DeleteNotificationChannel(string channelId) { lock (channels) channels.Remove(channelId); }
        public void DeleteNotificationChannelGroup(string groupId) { lock (groups) groups.Remove(groupId); lock (channels) foreach (var c in channels.Values.Where(c => c.Group == groupId).ToList()) channels.Remove(c.Id); }
        public NotificationChannel GetNotificationChannel(string channelId) { lock (channels) return channels.TryGetValue(channelId, out var c) ? c : null; }
        public IList<NotificationChannel> NotificationChannels => ChannelList.ToList();
        public IList<NotificationChannelGroup> NotificationChannelGroups { get { lock (groups) return groups.Values.ToList(); } }
        public NotificationChannelGroup GetNotificationChannelGroup(string groupId) { lock (groups) return groups.TryGetValue(groupId, out var g) ? g : null; }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000, Mutable = 0x02000000 }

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
        public string CreatorPackage => context.PackageName;
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, Kind.Activity, flags);
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags, Bundle options) => GetActivity(context, requestCode, intent, flags);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, Kind.Broadcast, flags);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, Kind.Service, flags);
        public static PendingIntent GetForegroundService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => GetService(context, requestCode, intent, flags);
        public void Send()
        {
            switch (kind)
            {
                case Kind.Activity: context.StartActivity(Intent); break;
                case Kind.Broadcast: context.SendBroadcast(Intent); break;
                default: context.StartService(Intent); break;
            }
        }
        public void Cancel() => AlarmManager.Remove(this);
        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    /// <summary>android.app.AlarmManager: alarms are recorded (the program's process does not stay to see them go off).</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalFifteenMinutes = 900000;
        public const long IntervalHalfHour = 1800000;
        public const long IntervalHour = 3600000;
        public const long IntervalHalfDay = 43200000;
        public const long IntervalDay = 86400000;
        private static readonly List<Alarm> alarms = new List<Alarm>();

        public sealed class Alarm
        {
            public AlarmType Type { get; internal set; }
            public long TriggerAtMillis { get; internal set; }
            public long IntervalMillis { get; internal set; }
            public PendingIntent Operation { get; internal set; }
        }

        /// <summary>The alarms set and not cancelled.</summary>
        public static IReadOnlyList<Alarm> Alarms { get { lock (alarms) return alarms.ToList(); } }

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
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, 0, operation);
        public void SetAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(type, triggerAtMillis, 0, operation);
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Add(type, triggerAtMillis, intervalMillis, operation);
        public void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Add(type, triggerAtMillis, intervalMillis, operation);
        public void Cancel(PendingIntent operation) => Remove(operation);
        public bool CanScheduleExactAlarms() => true;
    }

    public class ActivityManager : Java.Lang.Object
    {
        public bool IsLowRamDevice => false;
        public int MemoryClass => 256;
        public int LargeMemoryClass => 512;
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
        public IList<AppTask> AppTasks => new List<AppTask>();
        public bool IsBackgroundRestricted => false;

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
            public void FinishAndRemoveTask() { }
        }
    }

    public enum Importance { Foreground = 100, ForegroundService = 125, Visible = 200, Service = 300, Cached = 400, Gone = 1000 }

    /// <summary>android.app.Dialog: shown dialogs are recorded in <see cref="Shown"/>.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private static readonly List<Dialog> shown = new List<Dialog>();
        public static IReadOnlyList<Dialog> Shown { get { lock (shown) return shown.ToList(); } }
        public Dialog(Context context) { Context = context; }
        public Dialog(Context context, int themeResId) : this(context) { }
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public virtual Android.Views.Window Window { get; } = new Android.Views.Window();
        public string TitleText { get; private set; }
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public virtual void SetTitle(string title) => TitleText = title;
        public virtual void SetTitle(int titleId) => TitleText = Context?.GetString(titleId);
        public void SetCancelable(bool flag) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
        private IDialogInterfaceOnCancelListener cancelListener;
        private IDialogInterfaceOnDismissListener dismissListener;
        public virtual void SetContentView(Android.Views.View view) { }
        public virtual void SetContentView(int layoutResID) { }
        public virtual void Show()
        {
            IsShowing = true;
            lock (shown) shown.Add(this);
            Console.WriteLine("I/Dialog: " + GetType().Name + " " + TitleText);
        }
        public virtual void Hide() => IsShowing = false;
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
        public virtual void OnBackPressed() => Cancel();
        public Android.Views.View FindViewById(int id) => null;
        public T FindViewById<T>(int id) where T : Android.Views.View => null;
    }

    public class AlertDialog : Dialog
    {
        private readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener)> buttons =
            new Dictionary<int, (string, EventHandler<DialogClickEventArgs>, IDialogInterfaceOnClickListener)>();
        protected AlertDialog(Context context) : base(context) { }
        public string MessageText { get; private set; }
        public void SetMessage(string message) => MessageText = message;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler, null);
        public Android.Widget.Button GetButton(int whichButton) => new Android.Widget.Button(Context) { Text = buttons.TryGetValue(whichButton, out var b) ? b.text : null };
        /// <summary>Presses a button as the user would.</summary>
        public void PerformClick(int whichButton)
        {
            if (buttons.TryGetValue(whichButton, out var b))
            {
                b.handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                b.listener?.OnClick(this, whichButton);
            }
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
            public Builder(Context context) { this.context = context; }
            public Builder(Context context, int themeResId) { this.context = context; }
            public Context Context => context;
            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetTitle(int titleId) { title = context.GetString(titleId); return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetMessage(int messageId) { message = context.GetString(messageId); return this; }
            public Builder SetMessage(Java.Lang.ICharSequence message) { this.message = message?.ToString(); return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetIcon(int iconId) => this;
            public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) => this;
            public Builder SetView(Android.Views.View view) => this;
            public Builder SetView(int layoutResId) => this;
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { cancelListener = listener; return this; }
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { dismissListener = listener; return this; }
            public Builder SetOnKeyListener(IDialogInterfaceOnKeyListener listener) => this;
            private Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener) { buttons[which] = (text, handler, listener); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonPositive, text, handler, null);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonPositive, context.GetString(textId), handler, null);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogInterface.ButtonPositive, text, null, listener);
            public Builder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) => Button(DialogInterface.ButtonPositive, context.GetString(textId), null, listener);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNegative, text, handler, null);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNegative, context.GetString(textId), handler, null);
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogInterface.ButtonNegative, text, null, listener);
            public Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) => Button(DialogInterface.ButtonNegative, context.GetString(textId), null, listener);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNeutral, text, handler, null);
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogInterface.ButtonNeutral, context.GetString(textId), handler, null);
            public AlertDialog Create()
            {
                var d = new AlertDialog(context);
                d.SetTitle(title);
                d.SetMessage(message);
                d.SetCancelable(cancelable);
                if (cancelListener != null) d.SetOnCancelListener(cancelListener);
                if (dismissListener != null) d.SetOnDismissListener(dismissListener);
                foreach (var kv in buttons) d.buttons[kv.Key] = kv.Value;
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
        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public string ProgressNumberFormat { get; private set; } = "%1d/%2d";
        public Java.Text.NumberFormat ProgressPercentFormat { get; private set; }
        public void SetProgressNumberFormat(string format) => ProgressNumberFormat = format;
        public void SetProgressPercentFormat(Java.Text.NumberFormat format) => ProgressPercentFormat = format;
        public void SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());
        public static ProgressDialog Show(Context context, string title, string message) { var d = new ProgressDialog(context); d.SetTitle(title); d.SetMessage(message); d.Show(); return d; }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Bundle Arguments { get; set; }
        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager { get; internal set; }
        public string Tag { get; internal set; }
        public bool IsAdded => Activity != null;
        public bool IsVisible => IsAdded;
        public Android.Content.Res.Resources Resources => Activity?.Resources ?? Android.Content.Res.Resources.System;
        public bool RetainInstance { get; set; }
        public string GetString(int resId) => Resources.GetString(resId);
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnAttach(Context context) { }
        public virtual void OnDetach() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStart() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState) => null;
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityForResult(intent, requestCode);
    }

    /// <summary>android.app.DialogFragment: Show creates the dialog (OnCreateDialog) and shows it.</summary>
    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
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
        public int Show(FragmentTransaction transaction, string tag) { Show(transaction.Manager, tag); return 0; }
        public virtual void Dismiss() { Dialog?.Dismiss(); FragmentManager?.Remove(this); }
        public virtual void DismissAllowingStateLoss() => Dismiss();
        public void SetStyle(DialogFragmentStyle style, int theme) { }
    }

    public enum DialogFragmentStyle { Normal = 0, NoTitle = 1, NoFrame = 2, NoInput = 3 }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> fragments = new List<Fragment>();
        internal Activity Activity => Activity.Current;
        internal void Add(Fragment f) { lock (fragments) fragments.Add(f); }
        internal void Remove(Fragment f) { lock (fragments) fragments.Remove(f); }
        public Fragment FindFragmentByTag(string tag) { lock (fragments) return fragments.LastOrDefault(f => f.Tag == tag); }
        public T FindFragmentByTag<T>(string tag) where T : Fragment => FindFragmentByTag(tag) as T;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public bool ExecutePendingTransactions() => true;
        public bool IsDestroyed => false;
        public bool IsStateSaved => false;
        public IList<Fragment> Fragments { get { lock (fragments) return fragments.ToList(); } }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal FragmentManager Manager { get; }
        internal FragmentTransaction(FragmentManager manager) { Manager = manager; }
        public FragmentTransaction Add(Fragment fragment, string tag) { fragment.Tag = tag; fragment.FragmentManager = Manager; Manager.Add(fragment); return this; }
        public FragmentTransaction Remove(Fragment fragment) { Manager.Remove(fragment); return this; }
        public int Commit() => 0;
        public int CommitAllowingStateLoss() => 0;
    }

    public class KeyguardManager : Java.Lang.Object
    {
        public bool IsKeyguardLocked => false;
        public bool IsDeviceLocked => false;
    }
}
