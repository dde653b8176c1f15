// Stand-in for Plugin.CurrentActivity: not the real library. The current activity is the one the
// Android stand-in last created or resumed.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Application application);
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        private static readonly Lazy<ICurrentActivity> implementation = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());
        public static bool IsSupported => true;
        public static ICurrentActivity Current => implementation.Value;
    }

    internal sealed class CurrentActivityImplementation : ICurrentActivity
    {
        private WeakReference<Activity> set;

        public Activity Activity
        {
            get
            {
                var current = Activity.Current;
                if (current != null && !current.IsDestroyed)
                    return current;
                return set != null && set.TryGetTarget(out var a) && !a.IsDestroyed ? a : null;
            }
            set => set = value == null ? null : new WeakReference<Activity>(value);
        }

        public Context AppContext => Application.Context;

        public void Init(Application application) { }

        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}
