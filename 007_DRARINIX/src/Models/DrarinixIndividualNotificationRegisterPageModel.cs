/*
 * Backs a page that registers a mail address for individual notifications through an
 * IIndividualNotificationService resolved when the model is created. A picked contact's first
 * address fills EntryAddress, RegisterAddressAsync creates a notification for a given address, and
 * TransitToSystemNotificationSetting opens the settings for a created notification. Empty or null
 * inputs end each method early without calling the service.
 */
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Dependency;
using DRARINIX.Notification;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Models
{

    /// <summary>
    /// 蛟倶ｺｺ騾夂衍逋ｻ骭ｲ逕ｻ髱｢Model
    /// </summary>
    public class DrarinixIndividualNotificationRegisterPageModel : IDrarinixIndividualNotificationRegisterPageModel
    {
        const string LogTag = nameof(DrarinixIndividualNotificationRegisterPageModel);

        /// <summary>
        /// Internal, so the service resolved in the constructor can be replaced before use.
        /// </summary>
        internal IIndividualNotificationService _individualNotificationService;

        private CompositeDisposable _disposable { get; } = new CompositeDisposable();
        public Reactive.Bindings.ReactiveProperty<string> EntryAddress { get; } = new Reactive.Bindings.ReactiveProperty<string>();

        /// <summary>
        /// Dispose貂医∩縺九←縺・°
        /// </summary>
        private bool _disposed { get; set; } = false;


        public DrarinixIndividualNotificationRegisterPageModel()
        {
            _individualNotificationService = DependencyManager.Instance.Container.Resolve<IIndividualNotificationService>();
        }

        #region IDisposable Support

        // 繝､繧ｿ縺・畑
        ~DrarinixIndividualNotificationRegisterPageModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            // 縺薙ｌ縺悟ｭ伜惠縺吶ｋ縺ｨ _finalizer縺ｯ隧穂ｾ｡・・ｽﾎ懶ｽｼ・抵ｽ｢迢懶ｽｬ蟯ｩﾂｰ蟯ｺﾂｩ邵ｺ蜷ｶ・√・ｽ・ｩ闕ｵ譎擾ｽｼ蟲ｨ魔蟯ｼ・丞━譴梧ｱ・・
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag is set before cleanup, so later calls, including the one from the
        /// finalizer, return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // 竍・ms.Dispose()縺ｪ縺ｩ縺ｮ謇句虚縺ｮdispose蜃ｦ逅・ｒ霑ｽ蜉
            if (disposing)
            {
                _disposable.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// A null or empty address returns null without calling the service. Otherwise the result
        /// of CreateAsync is returned as it is, and whitespace is not trimmed.
        /// </summary>
        public async Task<IIndividualNotification> RegisterAddressAsync(string entryAddress)
        {
            if (string.IsNullOrEmpty(entryAddress))
            {
                return null;
            }

            var individualNotification = await _individualNotificationService.CreateAsync(entryAddress);

            return individualNotification;
        }

        /// <summary>
        /// Only the contact's first mail address is used, trimmed at both ends. A null contact, a
        /// missing address list or an address that trims to empty leaves EntryAddress unchanged.
        /// </summary>
        public void PickedContact(IContact pickedContact)
        {
            string firstMailAddress = pickedContact?.MailAddresses
                    ?.FirstOrDefault()?.Trim();

            if (!string.IsNullOrEmpty(firstMailAddress))
            {
                EntryAddress.Value = firstMailAddress;
            }
        }

        /// <summary>
        /// Does nothing when there is no notification, for example after RegisterAddressAsync
        /// returned null for an empty address.
        /// </summary>
        public void TransitToSystemNotificationSetting(IIndividualNotification individualNotification)
        {
            if (individualNotification == null)
                return;

            _individualNotificationService.OpenSettings(individualNotification);
        }
    }
}
