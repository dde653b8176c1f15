using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Xamarin.Forms;
using Xunit;

// The data folder and the application are process-wide: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRARINIX.Tests
{
    /// <summary>
    /// Per test class: a new data folder (a new user) and the program started in it as host/ starts it: DrarinixApplication
    /// and its OnCreate, then the launcher MainActivity through OnCreate, OnStart and OnResume, on the app's main thread.
    /// </summary>
    public class AppStart : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        public string Data { get; } = Path.Combine(Path.GetTempPath(), "drarinix-tests-" + Guid.NewGuid().ToString("N"));
        public GooglePlay.MainActivity Activity { get; private set; }
        /// <summary>Android's main thread is one a process, as host/ has it: the program's UI context (that ReactiveProperty and its
        /// collections take once a process) stays the thread each start runs on.</summary>
        private static readonly MainThread _mainThread = new MainThread();
        /// <summary>What the main thread threw and nobody caught: on Android, the end of the process.</summary>
        public ConcurrentQueue<Exception> Crashes { get; } = new ConcurrentQueue<Exception>();

        public AppStart()
        {
            _mainThread.Crashes = Crashes;
            // As host/ does: the app's process has its data folder as its home.
            Environment.SetEnvironmentVariable("DRARINIX_DATA", Data);
            Environment.SetEnvironmentVariable("HOME", Data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Data, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Data, ".config"));
            // The phone holds a SIM.
            Environment.SetEnvironmentVariable("DRARINIX_SIM", "09012345678,440101234567890");
            // The app's files folder, there from its install on as on Android.
            Directory.CreateDirectory(Path.Combine(Data, ".local", "share"));
            OnMainThread(StartAsync).Wait();
        }

        /// <summary>Starts the program again on the same data folder, as a new process: the last one ends first.</summary>
        public async Task StartAsync()
        {
            await EndAsync();
            // What a new process would not have: the accounts cached from the last store, the first-launch flag read.
            typeof(BelriVo.Core.Data.LocalDataService).Assembly.GetType("BelriVo.Core.Data.AccountCache")
                .GetMethod("ClearCache", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            typeof(BelriVo.Core.DataStore.LocalSettings).GetProperty(nameof(BelriVo.Core.DataStore.LocalSettings.IsFirstLaunch)).SetValue(null, null);
            // and the local storage's root (FilesDir, the data folder), which the file system stand-in reads once a process.
            var files = Plugin.NetStandardStorage.CrossStorage.FileSystem;
            files.GetType().GetField("<LocalStorage>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(files, files.GetFolderFromPath(Data));
            var instrumentation = new Instrumentation();
            instrumentation.CallApplicationOnCreate(new GooglePlay.DrarinixApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer));
            Activity = new GooglePlay.MainActivity();
            instrumentation.CallActivityOnCreate(Activity, null);
            instrumentation.CallActivityOnStart(Activity);
            instrumentation.CallActivityOnResume(Activity);
        }

        /// <summary>As when the app's process ends: its task closes, and the mail work it still has running or queued for each account
        /// is cancelled and waited for, so that none of it writes into the next start's data (the data folder is the process's).</summary>
        private async Task EndAsync()
        {
            CloseApp();
            if (Activity != null)
                foreach (var account in await new BelriVo.Core.AccountManager().GetAllAccountAsync())
                    await BelriVo.Core.Protocol.ProtocolTaskManager.CancelAndFreezeAsync(account);
        }

        /// <summary>The app's task ends, all its activities with it, as when its process ends.</summary>
        public static void CloseApp()
        {
            foreach (var task in ((ActivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ActivityService)).AppTasks)
                task.FinishAndRemoveTask();
        }

        public BelriVo.Core.UI.App App => (BelriVo.Core.UI.App)Xamarin.Forms.Application.Current;
        public Page Page => Prism.Common.PageUtilities.GetCurrentPage(App?.MainPage);

        /// <summary>Waits until a page of this type is shown and gives its view model.</summary>
        public async Task<TModel> Shown<TPage, TModel>() where TPage : Page
        {
            await Until(() => Page is TPage && Page.BindingContext is TModel, () => "page shown: " + Page?.GetType().Name);
            return (TModel)Page.BindingContext;
        }

        /// <summary>Runs a test's steps on the app's main thread, whose awaits come back to it, as on Android's UI thread.</summary>
        public Task OnMainThread(Func<Task> steps) => _mainThread.Run(steps);

        /// <summary>Waits for the alert dialog with this text in its title or message, types into its field if given, and taps its button.</summary>
        public static async Task TapAlert(string text, int button = DialogInterface.ButtonPositive, string typed = null)
        {
            AlertDialog dialog = null;
            await Until(() => (dialog = Dialog.Shown.OfType<AlertDialog>().LastOrDefault(d => d.MessageText?.Contains(text) == true || d.TitleText?.Contains(text) == true)) != null,
                () => "dialogs: " + string.Join(" / ", Dialog.Shown.OfType<AlertDialog>().Select(d => d.TitleText + ": " + d.MessageText)));
            if (typed != null) ((Android.Widget.EditText)dialog.View).Text = typed;
            dialog.GetButton(button).PerformClick();
        }

        /// <summary>The user's tap on the side menu's row with this id; its group and row.</summary>
        public async Task<(DrawerItemGroup Group, int Row)> TapMenuAsync(string id)
        {
            var drawer = ((MasterDetailPage)App.MainPage).Master;
            var menu = drawer.LogicalChildren.OfType<Layout>().SelectMany(l => l.Children).OfType<ListView>().Single();
            var groups = ((DrawerPageViewModel)drawer.BindingContext).DrawerItems;
            await Until(() => groups.Any(g => g.Any(d => d.Id.Value == id)));
            var group = groups.Select((g, i) => (g, i)).First(x => x.g.Any(d => d.Id.Value == id));
            var row = group.g.ToList().FindIndex(d => d.Id.Value == id);
            menu.NotifyRowTapped(group.i, row, null);
            return (group.g, row);
        }

        /// <summary>Waits for the list dialog (action sheet) with this row and taps the row.</summary>
        public static async Task TapRow(string row)
        {
            AlertDialog dialog = null;
            await Until(() => (dialog = Dialog.Shown.OfType<AlertDialog>().LastOrDefault(d => d.IsShowing && d.Items.Contains(row))) != null,
                () => "lists: " + string.Join(" / ", Dialog.Shown.OfType<AlertDialog>().Select(d => string.Join(", ", d.Items))));
            dialog.ClickItem(dialog.Items.ToList().IndexOf(row));
        }

        /// <summary>What a new user does on the first pages: agrees to the usage data, and lets the system dialog grant the permissions.</summary>
        public async Task AgreeAndGrantAsync()
        {
            (await Shown<AnalyticsPage, AnalyticsPageViewModel>()).AgreeCommand.Execute(null);
            await Shown<DRARINIX.Views.RequestPermissionsPage, DRARINIX.ViewModels.RequestPermissionsPageViewModel>();
            await TapAlert(DRARINIX.Resources.DrarinixResources.PermissionRequestTitle);
        }

        /// <summary>The start chain to the main page, as a user with a SIM goes through it: the first pages, the IMAP account made on the local
        /// server, its Inbox shown, and a new start.</summary>
        public async Task<MainPageViewModel> MainPageAsync()
        {
            if ((await new BelriVo.Core.AccountManager().GetAllAccountAsync()).Count == 0)
            {
                await AgreeAndGrantAsync();
                var main = await MailServer.CreateImapAccountAsync(this);
                // As a user would, before the app is closed: the account's first sync has stored its folders (the program syncs them
                // on the account's creation and on a pull-down, not on a start), the main page shows its Inbox row.
                await Until(() => main.Items.SelectMany(g => g).Any(i => i.Model.Folder?.FolderType == BelriVo.Core.DataStore.FolderType.Inbox));
            }
            await StartAsync();
            return await Shown<MainPage, MainPageViewModel>();
        }

        /// <summary>Waits (bounded) for what the program does without being awaited.</summary>
        public static async Task Until(Func<Task<bool>> condition, Func<string> state = null)
        {
            var deadline = DateTime.UtcNow + Timeout;
            while (!await condition())
            {
                if (DateTime.UtcNow > deadline) throw new TimeoutException("timed out; " + state?.Invoke());
                await Task.Delay(50);
            }
        }

        public static Task Until(Func<bool> condition, Func<string> state = null) => Until(() => Task.FromResult(condition()), state);

        public virtual void Dispose()
        {
            OnMainThread(EndAsync).Wait();
            AppDomain.CurrentDomain.ProcessExit += (_, __) => { try { Directory.Delete(Data, true); } catch (IOException) { } };
        }

        /// <summary>Android's main thread: one thread running what is posted to it in order, its looper the main looper.</summary>
        private sealed class MainThread : SynchronizationContext
        {
            private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();

            /// <summary>The crashes of the program started last.</summary>
            public ConcurrentQueue<Exception> Crashes { get; set; }

            public MainThread()
            {
                new Thread(() =>
                {
                    SetSynchronizationContext(this);
                    Android.OS.Looper.PrepareMainLooper();
                    foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    {
                        try { callback(state); }
                        catch (Exception e) { Crashes?.Enqueue(e); Console.WriteLine("Uncaught on the main thread: " + e); }
                    }
                }) { IsBackground = true, Name = "main" }.Start();
            }

            public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Current == this) { d(state); return; }
                using var done = new ManualResetEventSlim();
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }

            public Task Run(Func<Task> steps)
            {
                var result = new TaskCompletionSource<bool>();
                Post(async _ =>
                {
                    try { await steps(); result.SetResult(true); }
                    catch (Exception e) { result.SetException(e); }
                }, null);
                return result.Task;
            }
        }
    }
}
