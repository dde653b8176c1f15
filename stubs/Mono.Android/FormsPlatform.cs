// Stand-in for Android (Mono.Android): not the real Mono.Android (nor the real Xamarin.Forms.Platform.Android).
// Forms.Init gives Xamarin.Forms its platform services so pages and view models run, and registers the program's
// export attributes with Forms' Registrar; the activity base classes load the Forms application and show its pages
// (the registered renderers, Appearing and Disappearing); the renderer base classes keep their element and control.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    /// <summary>Xamarin.Forms on Android: Init sets the platform services.</summary>
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle) => Init(activity, bundle, null);

        public static void Init(Context activity, Bundle bundle, Assembly resourceAssembly)
        {
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices(activity);
            Device.Info = new Platform.Android.AndroidDeviceInfo(activity);
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
            DependencyService.Register<IDeserializer, Platform.Android.Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo(Context context)
        {
            var m = context.Resources.DisplayMetrics;
            ScalingFactor = m.Density;
            PixelScreenSize = new Size(m.WidthPixels, m.HeightPixels);
            ScaledScreenSize = new Size(m.WidthPixels / m.Density, m.HeightPixels / m.Density);
            CurrentOrientation = DeviceOrientation.Portrait;
        }
        public override Size PixelScreenSize { get; }
        public override Size ScaledScreenSize { get; }
        public override double ScalingFactor { get; }
    }

    /// <summary>The system styles Forms asks for (Device.Styles).</summary>
    public sealed class ResourcesProvider : ISystemResourcesProvider
    {
        private ResourceDictionary dictionary;
        public IResourceDictionary GetSystemResources()
        {
            if (dictionary != null) return dictionary;
            dictionary = new ResourceDictionary();
            void Add(string key, double size) =>
                dictionary[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return dictionary;
        }
    }

    /// <summary>What Forms needs of the platform: BeginInvokeOnMainThread, timers and animation ticks post to the main looper.</summary>
    public sealed class AndroidPlatformServices : IPlatformServices
    {
        private readonly Context context;
        public AndroidPlatformServices(Context context) { this.context = context; }
        public bool IsInvokeRequired => Looper.MyLooper() != Looper.MainLooper;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action)
        {
            if (Looper.MainContext != null) new Handler(Looper.MainLooper).Post(action);
            else action();
        }
        public Ticker CreateTicker() => new TimerTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Subtitle => 16,
            NamedSize.Title => 24,
            _ => typeof(Button).IsAssignableFrom(targetElementType) || typeof(Label).IsAssignableFrom(targetElementType) ? 14 : 18,
        };

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? "";
            var fontSize = (view as Label)?.FontSize ?? 14;
            var width = Math.Min(double.IsInfinity(widthConstraint) ? double.MaxValue : widthConstraint, text.Length * fontSize * 0.5);
            var lines = width <= 0 ? 1 : Math.Max(1, Math.Ceiling(text.Length * fontSize * 0.5 / Math.Max(1, width)));
            return new SizeRequest(new Size(width, lines * fontSize * 1.2));
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new System.Net.Http.HttpClient();
            var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage(Path.Combine(context.FilesDir.Path, ".isolated"));
        public void OpenUriAction(Uri uri) => context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())).AddFlags(ActivityFlags.NewTask));
        public void QuitApplication() => (global::Android.App.Activity.Current)?.Finish();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var handler = new Handler(Looper.MainLooper);
            void Tick() { if (callback()) handler.PostDelayed(Tick, (long)interval.TotalMilliseconds); }
            handler.PostDelayed(Tick, (long)interval.TotalMilliseconds);
        }

        /// <summary>Forms' animation ticks, on the main thread one after another, as on Android.</summary>
        private sealed class TimerTicker : Ticker
        {
            private int run;
            protected override void DisableTimer() => run++;
            protected override void EnableTimer()
            {
                var mine = ++run;
                Device.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (mine != run) return false; SendSignals(); return true; });
            }
        }

        private sealed class IsolatedStorage : IIsolatedStorageFile
        {
            private readonly string root;
            public IsolatedStorage(string root) { this.root = root; Directory.CreateDirectory(root); }
            private string P(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(P(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(P(path), mode, access, share));
        }
    }

    public static class ContextExtensions
    {
        public static float ToPixels(this Context self, double dp) => (float)(dp * self.Resources.DisplayMetrics.Density);
        public static void HideKeyboard(this Context self, AView view)
        {
            var service = (global::Android.Views.InputMethods.InputMethodManager)self.GetSystemService(Context.InputMethodService);
            service?.HideSoftInputFromWindow(view?.WindowToken, global::Android.Views.InputMethods.HideSoftInputFlags.None);
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            self.IsDefault ? global::Android.Graphics.Color.Transparent : new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
        public static global::Android.Content.Res.ColorStateList ToAndroidPreserveDisabled(this Color color, global::Android.Content.Res.ColorStateList defaults) =>
            color.IsDefault ? defaults : global::Android.Content.Res.ColorStateList.ValueOf(color.ToAndroid());
    }

    public static class KeyboardExtensions
    {
        public static global::Android.Text.InputTypes ToInputType(this Keyboard self) =>
            self == Keyboard.Email ? global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationEmailAddress
            : self == Keyboard.Numeric ? global::Android.Text.InputTypes.ClassNumber
            : self == Keyboard.Telephone ? global::Android.Text.InputTypes.ClassPhone
            : self == Keyboard.Url ? global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextVariationUri
            : global::Android.Text.InputTypes.ClassText;
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        void SetElement(VisualElement element);
    }

    /// <summary>Creates and finds renderers for Forms elements (those named with ExportRenderer, else the base renderers here).</summary>
    public static class Platform
    {
        /// <summary>Forms holds back a page's alerts until its platform is enabled.</summary>
        internal static readonly System.Reflection.PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        private static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null,
            propertyChanged: (b, o, n) => IsPlatformEnabled.SetValue(b, n != null));
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);
        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            SetRenderer(element, renderer);
            return renderer;
        }

        private sealed class DefaultRenderer : VisualElementRenderer<VisualElement>
        {
            public DefaultRenderer(Context context) : base(context) { }
        }
    }

    /// <summary>
    /// What the platform does with the application's pages: each page shown (the main page or the top modal page,
    /// a navigation page's or a tabbed or carousel page's current page, a flyout page's flyout and detail) gets the
    /// renderer registered for it (none where none is) and Appearing as it comes, Disappearing as it goes; so does
    /// each view on a page shown, as it is there or comes; the renderers of a page that leaves the application, and
    /// of its views, are disposed. A ListView on a page shown has the cells of its items made from its template, as
    /// its renderer does, and kept.
    /// </summary>
    internal sealed class PagePresenter
    {
        private static readonly string[] ShownProperties = { "MainPage", "CurrentPage", "Detail", "Flyout", "Master" };
        private static readonly ConditionalWeakTable<Element, List<Cell>> Realized = new ConditionalWeakTable<Element, List<Cell>>();
        private readonly Context context;
        private readonly Application application;
        private readonly Dictionary<Page, IVisualElementRenderer> renderers = new Dictionary<Page, IVisualElementRenderer>();
        private readonly Dictionary<View, (Page Page, IVisualElementRenderer Renderer)> viewRenderers = new Dictionary<View, (Page, IVisualElementRenderer)>();
        private readonly HashSet<Page> containers = new HashSet<Page>();
        private List<Page> shown = new List<Page>();

        public PagePresenter(Context context, Application application)
        {
            this.context = context;
            this.application = application;
            application.PropertyChanged += OnShownChanged;
            application.ModalPushed += (s, e) => Update();
            application.ModalPopped += (s, e) => Update();
            Update();
        }

        private void OnShownChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ShownProperties.Contains(e.PropertyName))
                Update();
        }

        private void Update()
        {
            var root = application.MainPage;
            var now = Shown(root?.Navigation.ModalStack.LastOrDefault() ?? root).ToList();
            var inApplication = InApplication(root).Concat(root?.Navigation.ModalStack.SelectMany(InApplication) ?? Enumerable.Empty<Page>()).ToList();
            foreach (var page in shown.Except(now).Reverse())
                page.SendDisappearing();
            foreach (var page in renderers.Keys.Except(inApplication).ToList())
            {
                renderers[page].Dispose();
                renderers.Remove(page);
            }
            foreach (var view in viewRenderers.Where(v => !inApplication.Contains(v.Value.Page)).Select(v => v.Key).ToList())
            {
                viewRenderers[view].Renderer.Dispose();
                viewRenderers.Remove(view);
            }
            foreach (var page in containers.Except(inApplication).ToList())
            {
                page.PropertyChanged -= OnShownChanged;
                containers.Remove(page);
            }
            var coming = now.Except(shown).ToList();
            shown = now;
            foreach (var page in coming)
            {
                if ((page is IPageContainer<Page> || page is FlyoutPage) && containers.Add(page))
                    page.PropertyChanged += OnShownChanged;
                if (!renderers.ContainsKey(page) && Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(page, context) is IVisualElementRenderer renderer)
                {
                    renderers[page] = renderer;
                    renderer.SetElement(page);
                    (renderer as AView)?.AttachToWindow();
                }
                Platform.IsPlatformEnabled.SetValue(page, true); // each page shown, with or without a renderer of its own
                if (!(page is IPageContainer<Page> || page is FlyoutPage))
                    ShowViews(page);
            }
            foreach (var page in coming)
                page.SendAppearing();
        }

        private static IEnumerable<Page> Shown(Page page) =>
            page == null ? Enumerable.Empty<Page>()
            : new[] { page }.Concat(page is FlyoutPage flyout ? Shown(flyout.Flyout).Concat(Shown(flyout.Detail))
                : page is IPageContainer<Page> container ? Shown(container.CurrentPage)
                : Enumerable.Empty<Page>());

        private static IEnumerable<Page> InApplication(Page page) =>
            page == null ? Enumerable.Empty<Page>() : new[] { page }.Concat(((IElementController)page).LogicalChildren.OfType<Page>().SelectMany(InApplication));

        private void ShowViews(Page page)
        {
            if (Realized.TryGetValue(page, out _))
                return;
            Realized.Add(page, null);
            page.DescendantAdded += (s, e) => ShowViews(page, e.Element);
            ShowViews(page, page);
        }

        private void ShowViews(Page page, Element element)
        {
            if (element is View view && !viewRenderers.ContainsKey(view)
                && Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(view, context) is IVisualElementRenderer renderer)
            {
                viewRenderers[view] = (page, renderer);
                renderer.SetElement(view);
                (renderer as AView)?.AttachToWindow();
            }
            if (element is ListView listView && !Realized.TryGetValue(listView, out _))
            {
                var cells = new List<Cell>();
                Realized.Add(listView, cells);
                var items = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
                items.CollectionChanged += (s, e) => RealizeCells(listView, cells, e);
                items.GroupedCollectionChanged += (s, e) => RealizeCells(listView, cells, null);
                RealizeCells(listView, cells, null);
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                ShowViews(page, child);
        }

        /// <summary>One cell for each item (and group header), made once; added items get theirs, other changes remake them.</summary>
        private static void RealizeCells(ListView listView, List<Cell> cells, NotifyCollectionChangedEventArgs e)
        {
            var items = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            lock (cells)
            {
                if (e?.Action == NotifyCollectionChangedAction.Add && !listView.IsGroupingEnabled && e.NewStartingIndex >= 0)
                {
                    for (var i = e.NewStartingIndex; i < e.NewStartingIndex + e.NewItems.Count && i < items.Count && HasContent(listView, items, i); i++)
                        cells.Insert(Math.Min(i, cells.Count), items[i]);
                    return;
                }
                cells.Clear();
                for (var i = 0; i < items.Count && (listView.IsGroupingEnabled || HasContent(listView, items, i)); i++)
                {
                    cells.Add(items[i]);
                    if (listView.IsGroupingEnabled)
                    {
                        var group = items.GetGroup(i);
                        for (var j = 0; j < group.Count && HasContent(listView, group, j); j++)
                            cells.Add(group[j]);
                    }
                }
            }
        }

        /// <summary>Whether the item's template makes content (an empty DataTemplate makes none: the renderer fills such rows itself).</summary>
        private static bool HasContent(ListView listView, ITemplatedItemsList<Cell> items, int index)
        {
            var template = listView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(items.ListProxy[index], listView) : listView.ItemTemplate;
            return template == null || ((IDataTemplate)template).LoadTemplate != null;
        }
    }

    /// <summary>Application.Properties kept in the app's files folder (PropertyStore.forms).</summary>
    internal sealed class Deserializer : IDeserializer
    {
        private static string Store => Path.Combine(global::Android.App.Application.Context.FilesDir.Path, "PropertyStore.forms");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(Store))
                return Task.FromResult<IDictionary<string, object>>(null);
            using var stream = File.OpenRead(Store);
            return Task.FromResult((IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(stream));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (typeof(Deserializer))
            {
                using var stream = File.Create(Store);
                new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(stream, new Dictionary<string, object>(properties));
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>The base of the renderers: keeps the element, tells OnElementChanged and OnElementPropertyChanged.</summary>
    public class VisualElementRenderer<TElement> : global::Android.Widget.FrameLayout, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(Context context) : base(context) { }
        [Obsolete("Use the constructor that takes a Context")]
        public VisualElementRenderer() : base(Forms.Context) { }
        public TElement Element { get; private set; }
        protected bool AutoPackage { get; set; } = true;
        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;
        public event EventHandler<PropertyChangedEventArgs> ElementPropertyChanged;

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChangedHandler;
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChangedHandler;
                Platform.SetRenderer(element, this);
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(old, element));
        }

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        private void OnElementPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            OnElementPropertyChanged(sender, e);
            ElementPropertyChanged?.Invoke(this, e);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChangedHandler;
                Platform.SetRenderer(Element, null);
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TNativeView Control { get; private set; }
        protected virtual TNativeView CreateNativeControl() => default;
        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null) AddView(control);
        }
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null && CreateNativeControl() is TNativeView c)
                SetNativeControl(c);
        }
    }

    public abstract class ViewRenderer : ViewRenderer<View, AView>
    {
        protected ViewRenderer(Context context) : base(context) { }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        [Obsolete("Use the constructor that takes a Context")]
        public EntryRenderer() : base(Forms.Context) { }
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context) { Text = Element?.Text };
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context) { }
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context) { Text = Element?.Text };
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.TextView CreateNativeControl() => new global::Android.Widget.TextView(Context) { Text = Element?.Text };
    }

    public class ButtonRenderer : ViewRenderer<Button, global::AndroidX.AppCompat.Widget.AppCompatButton>
    {
        public ButtonRenderer(Context context) : base(context) { }
        protected override global::AndroidX.AppCompat.Widget.AppCompatButton CreateNativeControl() => new global::AndroidX.AppCompat.Widget.AppCompatButton(Context) { Text = Element?.Text };
    }

    public class CheckBoxRenderer : ViewRenderer<CheckBox, global::AndroidX.AppCompat.Widget.AppCompatCheckBox>
    {
        public CheckBoxRenderer(Context context) : base(context) { }
        protected override global::AndroidX.AppCompat.Widget.AppCompatCheckBox CreateNativeControl() => new global::AndroidX.AppCompat.Widget.AppCompatCheckBox(Context) { Checked = Element?.IsChecked ?? false };
    }

    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(Context context) : base(context) { }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>, IWebViewDelegate
    {
        public WebViewRenderer(Context context) : base(context) { }
        protected override global::Android.Webkit.WebView CreateNativeControl() => new global::Android.Webkit.WebView(Context);
        public void LoadUrl(string url) => Control?.LoadUrl(url);
        public void LoadHtml(string html, string baseUrl) => Control?.LoadDataWithBaseURL(baseUrl, html, "text/html", "UTF-8", null);
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.ListView CreateNativeControl() => new global::Android.Widget.ListView(Context);
    }

    public class ScrollViewRenderer : global::AndroidX.Core.Widget.NestedScrollView, IVisualElementRenderer
    {
        public ScrollViewRenderer(Context context) : base(context) { }
        public VisualElement Element { get; private set; }
        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;
        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new VisualElementChangedEventArgs(old, element));
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(old, element));
        }
        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
    }

    /// <summary>Xamarin.Forms.Platform.Android.PlatformEffect: an effect on an Android view.</summary>
    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, AView>
    {
    }

    /// <summary>The activity that hosts a Forms application: LoadApplication makes it the current one and starts it.</summary>
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }
        private Application application;

        public FormsAppCompatActivity() { }

        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication.");
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.Current = application;
            new PagePresenter(this, application);
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            application?.SendStart();
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            application?.SendResume();
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            application?.SendSleep();
        }

        public override void OnBackPressed()
        {
            var page = application?.MainPage;
            if (page != null && page.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }
        [Obsolete("Use the constructor that takes a Context")]
        public NavigationPageRenderer() : base(Forms.Context) { }
    }

    /// <summary>The renderer of a MasterDetailPage: a drawer whose open state follows IsPresented.</summary>
    public class MasterDetailPageRenderer : global::AndroidX.DrawerLayout.Widget.DrawerLayout, IVisualElementRenderer
    {
        public MasterDetailPageRenderer(Context context) : base(context) { }
        public VisualElement Element { get; private set; }
        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;
        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(old, element);
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(old, element));
        }
        protected virtual void OnElementChanged(VisualElement oldElement, VisualElement newElement) { }
    }
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
    public class ImageRenderer : global::AndroidX.AppCompat.Widget.AppCompatImageView, IVisualElementRenderer
    {
        public ImageRenderer(Context context) : base(context) { }
        public VisualElement Element { get; private set; }
        protected global::Android.Widget.ImageView Control => this;
        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;
        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = element;
            if (old != null) old.PropertyChanged -= Changed;
            if (element != null) element.PropertyChanged += Changed;
            OnElementChanged(new ElementChangedEventArgs<Image>(old as Image, element as Image));
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(old, element));
        }
        private void Changed(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);
        protected virtual void OnElementChanged(ElementChangedEventArgs<Image> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }
}

namespace Xamarin.Essentials
{
    /// <summary>
    /// The Android half of Xamarin.Essentials (Platform.Init and the permission result hook), which
    /// the served netstandard Xamarin.Essentials leaves out. Init keeps the activity the calls run on.
    /// </summary>
    public static class Platform
    {
        public static Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) => CurrentActivity = activity;

        /// <summary>No Essentials permission request is ever left waiting here, so there is none to finish.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
