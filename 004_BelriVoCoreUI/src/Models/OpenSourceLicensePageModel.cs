using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BelriVo.Core.Common.Files;
using Newtonsoft.Json;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Reads the license list (a JSON array of Name, Url and LicenseBody) and keeps one item per
    /// library.
    /// </summary>
    public class OpenSourceLicensePageModel : IOpenSourceLicensePageModel
    {
        public ObservableCollection<LicenseItemModel> LicenseItems { get; } = new ObservableCollection<LicenseItemModel>();

        public async Task Initialize(IFileLoader fileLoader)
        {
            var text = await Task.Run(() => fileLoader.LoadOpenSourceLicenseText());
            var items = string.IsNullOrEmpty(text) ? null : JsonConvert.DeserializeObject<List<LicenseItemModel>>(text);
            foreach (var item in items ?? new List<LicenseItemModel>())
            {
                LicenseItems.Add(item);
            }
        }

        public void Dispose()
        {
            foreach (var item in LicenseItems)
            {
                item.Dispose();
            }
            LicenseItems.Clear();
        }
    }
}
