/*
 * Declares the license page model: an observable LicenseItemModel collection and an async
 * Initialize that is given an IFileLoader.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using BelriVo.Core.Common.Files;
using Prism.AppModel;
using Prism.Navigation;

namespace BelriVo.Core.UI.Models
{
    public interface IOpenSourceLicensePageModel : IDisposable
    {
        ObservableCollection<LicenseItemModel> LicenseItems { get; }

        Task Initialize(IFileLoader fileLoader);
    }
}
