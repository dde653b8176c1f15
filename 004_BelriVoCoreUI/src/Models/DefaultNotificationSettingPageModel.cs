using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using Reactive.Bindings;
using Unity;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Lists the platform's default notification settings and opens the system page of one.
    /// </summary>
    public class DefaultNotificationSettingPageModel : IDefaultNotificationSettingPageModel
    {
        private readonly IPlatformNotificationService _notificationService;

        public ReactiveCollection<DefaultItemModel> DefaultItems { get; } = new ReactiveCollection<DefaultItemModel>();

        public DefaultNotificationSettingPageModel()
            : this(DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>())
        {
        }

        public DefaultNotificationSettingPageModel(IPlatformNotificationService notificationService)
        {
            _notificationService = notificationService;
        }

        /// <summary>
        /// Rebuilds the list from the platform on every call.
        /// </summary>
        public async Task Initialize()
        {
            var settings = await _notificationService.GetAllSettingsAsync();
            foreach (var item in DefaultItems)
            {
                item.Dispose();
            }
            DefaultItems.ClearOnScheduler();
            foreach (var setting in settings)
            {
                DefaultItems.AddOnScheduler(new DefaultItemModel(setting));
            }
        }

        public void TransitToSystemNotificationSetting(DefaultItemModel item)
        {
            _notificationService.OpenSettings(item.Notification);
        }

        public void Dispose()
        {
            foreach (var item in DefaultItems)
            {
                item.Dispose();
            }
            DefaultItems.Dispose();
        }
    }
}
