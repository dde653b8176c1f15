using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// One library of the open source license list; its body shows when expanded.
    /// </summary>
    public class LicenseItemModel : ILicenseItemModel
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string LicenseBody { get; set; }
        public ReactiveProperty<bool> IsExpanded { get; } = new ReactiveProperty<bool>(false);

        public void ToggleItemExpanded()
        {
            IsExpanded.Value = !IsExpanded.Value;
        }

        public void Dispose()
        {
            IsExpanded.Dispose();
        }
    }
}
