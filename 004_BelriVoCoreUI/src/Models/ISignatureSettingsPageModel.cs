/*
 * Declares the signature settings model: async Initialize, async SaveSignatureText taking the
 * text, and a reactive collection of setting groups.
 */
using System.Threading.Tasks;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.Utility;
using Prism.AppModel;
using Prism.Navigation;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    public interface ISignatureSettingsPageModel
    {
        Task Initialize();

        Task SaveSignatureText(string value);

        ReactiveCollection<SettingGroupModel> SettingGroups { get; }
    }
}
