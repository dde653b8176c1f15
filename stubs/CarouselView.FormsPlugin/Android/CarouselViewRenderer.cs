// Stand-in for CarouselView.FormsPlugin.Android: not the real library. The carousel is shown by the Forms
// part (CarouselViewControl), so the Android part only keeps the plugin's start call and its page tag.
namespace CarouselView.FormsPlugin.Android
{
    public class CarouselViewRenderer
    {
        /// <summary>The plugin's start call: keeps the plugin in the program; the Forms part needs nothing more here.</summary>
        public static void Init() { }
    }

    /// <summary>What a carousel page's native view carries: the item it shows.</summary>
    public class Tag : Java.Lang.Object
    {
        public object BindingContext { get; set; }
    }
}
