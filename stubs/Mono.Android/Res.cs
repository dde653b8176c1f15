// Stand-in for Android (Mono.Android): not the real Mono.Android. android.content.res: resource ids
// are looked up by name in the program's Resource classes; string values come from
// Resources/values/strings.xml beside the program when a part ships one, else the resource name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    [Flags]
    public enum UiMode { NightUndefined = 0, NightNo = 16, NightYes = 32, NightMask = 48 }

    public class Configuration : Java.Lang.Object
    {
        public Configuration() { }
        public Configuration(Configuration o) { FontScale = o.FontScale; Orientation = o.Orientation; Locale = o.Locale; UiMode = o.UiMode; DensityDpi = o.DensityDpi; }
        public float FontScale { get; set; } = 1f;
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public UiMode UiMode { get; set; } = UiMode.NightNo;
        public int DensityDpi { get; set; } = 160;
        public int ScreenWidthDp { get; set; } = 360;
        public int ScreenHeightDp { get; set; } = 640;
        public Android.OS.LocaleList Locales => new Android.OS.LocaleList(Locale);
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }

    /// <summary>android.content.res.Resources.</summary>
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        private static Dictionary<int, (string type, string name)> names;
        private static Dictionary<string, string> strings;

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }

        private static Dictionary<int, (string type, string name)> Names
        {
            get
            {
                if (names != null) return names;
                var map = new Dictionary<int, (string, string)>();
                foreach (var t in Android.App.AndroidHost.AppTypes.Where(t => t.IsNested && t.DeclaringType.Name == "Resource"))
                    foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        map.TryAdd((int)f.GetValue(null), (t.Name.ToLowerInvariant(), f.Name));
                return names = map;
            }
        }

        private static Dictionary<string, string> Strings
        {
            get
            {
                if (strings != null) return strings;
                var map = new Dictionary<string, string>();
                var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir, "strings.xml", SearchOption.AllDirectories).OrderBy(f => f.Length))
                        foreach (var e in XDocument.Load(file).Root.Elements("string"))
                            map.TryAdd((string)e.Attribute("name"), e.Value.Replace("\\'", "'").Replace("\\n", "\n").Replace("\\\"", "\""));
                return strings = map;
            }
        }

        public string GetResourceName(int resid) => Names.TryGetValue(resid, out var n) ? n.type + "/" + n.name : throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));
        public string GetResourceEntryName(int resid) => Names.TryGetValue(resid, out var n) ? n.name : throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));

        public virtual string GetString(int id)
        {
            var name = GetResourceEntryName(id);
            return Strings.TryGetValue(name, out var v) ? v : name;
        }

        public string GetString(int id, params Java.Lang.Object[] formatArgs) => JavaFormat(GetString(id), formatArgs);
        public string GetText(int id) => GetString(id);
        public string[] GetStringArray(int id) => new string[0];
        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs) => JavaFormat(GetString(id), formatArgs);

        internal static string JavaFormat(string format, object[] args)
        {
            if (args == null || args.Length == 0) return format;
            var i = 0;
            var s = global::System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?[sd]", m =>
            {
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : i++;
                return index < args.Length ? args[index]?.ToString() : m.Value;
            });
            return s;
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            foreach (var kv in Names)
                if (kv.Value.name == name && kv.Value.type == defType)
                    return kv.Key;
            return 0;
        }

        public Android.Graphics.Color GetColor(int id) => GetColor(id, null);
        public Android.Graphics.Color GetColor(int id, Theme theme) => id == 0 ? Android.Graphics.Color.Transparent : Android.Graphics.Color.Black;
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
        public float GetDimension(int id) => 0f;
        public int GetDimensionPixelSize(int id) => 0;
        public int GetDimensionPixelOffset(int id) => 0;
        public int GetInteger(int id) => 0;
        public bool GetBoolean(int id) => false;
        public Stream OpenRawResource(int id) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Resources", "raw", GetResourceEntryName(id)));
        public Theme NewTheme() => new Theme(this);

        public sealed class Theme : Java.Lang.Object
        {
            private readonly Resources resources;
            internal Theme(Resources resources) { this.resources = resources; }
            public Resources Resources => resources;
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
            {
                outValue.ResourceId = resid;
                outValue.Data = resid;
                return true;
            }
            public void ApplyStyle(int resId, bool force) { }
            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray();
        }
    }

    public sealed class TypedArray : Java.Lang.Object
    {
        public int GetColor(int index, int defValue) => defValue;
        public int GetResourceId(int index, int defValue) => defValue;
        public Android.Graphics.Drawables.Drawable GetDrawable(int index) => null;
        public float GetDimension(int index, float defValue) => defValue;
        public void Recycle() { }
    }

    public class ColorStateList : Java.Lang.Object
    {
        private readonly int[][] states;
        private readonly int[] colors;
        public ColorStateList(int[][] states, int[] colors) { this.states = states; this.colors = colors; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
        public int DefaultColor => colors.Length > 0 ? colors[colors.Length - 1] : 0;
        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < states.Length; i++)
                if (states[i].All(s => s < 0 ? !stateSet.Contains(-s) : stateSet.Contains(s)))
                    return colors[i];
            return defaultColor;
        }
        public bool IsStateful => states.Length > 1;
    }

    /// <summary>android.content.res.AssetManager: assets are files under Assets/ beside the program.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        private static string Root => Path.Combine(AppContext.BaseDirectory, "Assets");
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Root, fileName));
        public Stream Open(string fileName, Access accessMode) => Open(fileName);
        public string[] List(string path)
        {
            var dir = Path.Combine(Root, path);
            return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).ToArray() : new string[0];
        }
    }

    public enum Access { Unknown = 0, Random = 1, Streaming = 2, Buffer = 3 }
}

namespace Android.OS
{
    public sealed class LocaleList : Java.Lang.Object
    {
        private readonly Java.Util.Locale[] locales;
        public LocaleList(params Java.Util.Locale[] locales) { this.locales = locales; }
        public static LocaleList Default => new LocaleList(Java.Util.Locale.Default);
        public static LocaleList AdjustedDefault => Default;
        public int Size() => locales.Length;
        public Java.Util.Locale Get(int index) => locales[index];
        public bool IsEmpty => locales.Length == 0;
        public string ToLanguageTags() => string.Join(",", locales.Select(l => l.ToString().Replace('_', '-')));
    }
}
