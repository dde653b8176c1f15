// Stand-in for Android (Mono.Android): not the real Mono.Android. android.content.res: resource ids
// are looked up by name in the program's Resource classes; string values come from the parts'
// strings.xml files copied beside the program under Resources/, by the id's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    public enum Orientation { Portrait = 1 }

    public class Configuration : Java.Lang.Object
    {
        public Configuration() { }
        public float FontScale { get; set; } = 1f;
        public Orientation Orientation { get; set; } = Orientation.Portrait;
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
        public string GetResourceEntryName(int resid) => Names.TryGetValue(resid, out var n) ? n.name : throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));

        public virtual string GetString(int id)
        {
            var name = GetResourceEntryName(id);
            return Strings.TryGetValue(name, out var v) ? v : throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            foreach (var kv in Names)
                if (kv.Value.name == name && kv.Value.type == defType)
                    return kv.Key;
            return 0;
        }
        public Android.Graphics.Color GetColor(int id, Theme theme) => id == 0 ? Android.Graphics.Color.Transparent : Android.Graphics.Color.Black;
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent);
        public Theme NewTheme() => new Theme(this);

        public sealed class Theme : Java.Lang.Object
        {
            private readonly Resources resources;
            internal Theme(Resources resources) { this.resources = resources; }
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
            {
                outValue.ResourceId = resid;
                outValue.Data = resid;
                return true;
            }
        }
    }

    public sealed class TypedArray : Java.Lang.Object
    {
    }

    public class ColorStateList : Java.Lang.Object
    {
        private readonly int[][] states;
        private readonly int[] colors;
        public ColorStateList(int[][] states, int[] colors) { this.states = states; this.colors = colors; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
    }

    /// <summary>android.content.res.AssetManager: assets are files under Assets/ beside the program.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        private static string Root => Path.Combine(AppContext.BaseDirectory, "Assets");
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Root, fileName));
    }
}
