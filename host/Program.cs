// host: Android's part of the start and no more: the app's data folder, the main thread, DrarinixApplication and
// its OnCreate, the launcher MainActivity through OnCreate, OnStart and OnResume; then it prints the Forms page shown.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Android.App;
using Android.Runtime;
using Xamarin.Forms;

var data = Environment.GetEnvironmentVariable("DRARINIX_DATA");
if (string.IsNullOrEmpty(data))
    data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".drarinix");
// As on Android, the app's process has its data folder as its home.
Environment.SetEnvironmentVariable("DRARINIX_DATA", data);
Environment.SetEnvironmentVariable("HOME", data);
Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(data, ".local", "share"));
Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(data, ".config"));

new MainThread(() =>
{
    var instrumentation = new Instrumentation();
    var application = new DRARINIX.GooglePlay.DrarinixApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
    instrumentation.CallApplicationOnCreate(application);
    var activity = new DRARINIX.GooglePlay.MainActivity();
    instrumentation.CallActivityOnCreate(activity, null);
    instrumentation.CallActivityOnStart(activity);
    instrumentation.CallActivityOnResume(activity);
});

// The first page comes through the app's asynchronous navigation, its view model after it.
Page page = null;
for (var waited = 0; waited < 10000 && (page = Prism.Common.PageUtilities.GetCurrentPage(Xamarin.Forms.Application.Current?.MainPage)) == null; waited += 100)
    Thread.Sleep(100);
Thread.Sleep(1000);
page = Prism.Common.PageUtilities.GetCurrentPage(Xamarin.Forms.Application.Current?.MainPage);
Console.WriteLine(page == null ? "No page is shown." : $"Page shown: {page.GetType().FullName} (title \"{page.Title}\")");

/// <summary>Android's main thread: its looper runs what is posted to it, in order, under its SynchronizationContext.</summary>
sealed class MainThread : SynchronizationContext
{
    private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();

    public MainThread(Action start)
    {
        Post(_ => start(), null);
        new Thread(() =>
        {
            SetSynchronizationContext(this);
            Android.OS.Looper.PrepareMainLooper();
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                callback(state);
        }) { IsBackground = true, Name = "main" }.Start();
    }

    public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));
}
