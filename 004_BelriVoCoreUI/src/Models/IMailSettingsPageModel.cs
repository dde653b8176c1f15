/*
 * Declares the mail settings page model: a ReactiveCollection of SettingGroupModel groups, an
 * async Initialize, and RefreshSettingGroup.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.Utility;
using Prism.Navigation;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    public interface IMailSettingsPageModel : IDisposable
    {
        ReactiveCollection<SettingGroupModel> SettingGroups { get; }

        Task Initialize();

        void RefreshSettingGroup();
    }
}
