using Xamarin.Forms;

namespace BelriVo.Core.UI.Resources
{
    /// <summary>
    /// A theme color kept under its own key, so pages take it as a DynamicResource and follow a
    /// theme switch; it converts to Color wherever a Color is set.
    /// </summary>
    public class ColorReference
    {
        public Color Color { get; set; }

        public static implicit operator Color(ColorReference reference)
        {
            return reference?.Color ?? Color.Default;
        }
    }
}
