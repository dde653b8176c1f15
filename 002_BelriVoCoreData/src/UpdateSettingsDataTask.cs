/*
 * Creates or updates the single app settings record on a worker thread. Each nullable field of the
 * SettingsContainer that is set overwrites the stored value, and each field left null keeps its
 * old value. All changes happen in one write transaction, and the method returns a SettingsData
 * snapshot taken after the commit.
 */
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Data
{
    internal class UpdateSettingsDataTask
    {
        private SettingsContainer _settingsContainer{ get; }

        public UpdateSettingsDataTask(SettingsContainer settingsContainer)
        {
            _settingsContainer = settingsContainer;
        }

        internal Task<SettingsData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                return Execute();
            });
        }

        internal SettingsData Execute()
        {
            var realmFactory = new Models.DefaultRealmFactory();

            // get realm instance and then begin transaction.
            using (var realm = realmFactory.GetInstance())
            using (var realmTransaction = realm.BeginWrite())
            {
                // The first SettingsObject row is treated as the only settings record.
                var settingsObject = realm.All<SettingsObject>().FirstOrDefault();
                if (settingsObject == null)
                {
                    settingsObject = new SettingsObject();
                    // The new row is added before any field is set, so every following assignment
                    // changes a managed object inside the transaction and is committed with it.
                    realm.Add(settingsObject, false);
                }

                // AgreedAnalyticsVersionCode
                if (_settingsContainer.AgreedAnalyticsVersionCode != null)
                {
                    settingsObject.AgreedAnalyticsVersionCode = _settingsContainer.AgreedAnalyticsVersionCode.Value;
                }
                // AgreedAdIDVersionCode
                if (_settingsContainer.AgreedAdIDVersionCode != null)
                {
                    settingsObject.AgreedAdIDVersionCode = _settingsContainer.AgreedAdIDVersionCode.Value;
                }
                // IsLoadExternalImage
                if (_settingsContainer.IsLoadExternalImage != null)
                {
                    settingsObject.IsLoadExternalImage = _settingsContainer.IsLoadExternalImage.Value;
                }
                // AgreedEulaVersionCode
                if (_settingsContainer.AgreedEulaVersionCode != null)
                {
                    settingsObject.AgreedEulaVersionCode = _settingsContainer.AgreedEulaVersionCode.Value;
                }
                // IsShowedIntroduction
                if (_settingsContainer.IsShowedIntroduction != null)
                {
                    // This value is assigned without .Value, so the stored property accepts the
                    // nullable value as it is.
                    settingsObject.IsShowedIntroduction = _settingsContainer.IsShowedIntroduction;
                }
                // IsReceiveOnlyHeader
                if (_settingsContainer.IsReceiveOnlyHeader != null)
                {
                    settingsObject.IsReceiveOnlyHeader = _settingsContainer.IsReceiveOnlyHeader.Value;
                }
                // IsPermissionConfirmed
                if (_settingsContainer.IsPermissionConfirmed != null)
                {
                    settingsObject.IsPermissionConfirmed = _settingsContainer.IsPermissionConfirmed.Value;
                }
                // IsShowAds
                if (_settingsContainer.IsShowAds != null)
                {
                    settingsObject.IsShowAds = _settingsContainer.IsShowAds.Value;
                }
                // ReportJunkDistinationAddress
                if (!string.IsNullOrEmpty(_settingsContainer.ReportJunkDistinationAddress))
                {
                    // An empty string is ignored like null, so this address cannot be cleared
                    // here; SignatureText below differs, since an empty string is stored and
                    // clears the signature.
                    settingsObject.ReportJunkDistinationAddress = _settingsContainer.ReportJunkDistinationAddress;
                }

                // IsUseSignature
                if (_settingsContainer.IsUseSignature != null)
                {
                    settingsObject.IsUseSignature = _settingsContainer.IsUseSignature.Value;
                }
                // SignatureText
                if (_settingsContainer.SignatureText != null)
                {
                    // Only null is skipped here, so passing an empty string clears the stored
                    // signature.
                    settingsObject.SignatureText = _settingsContainer.SignatureText;
                }

                // CurrentInternalVersion
                if (_settingsContainer.CurrentInternalVersion != null)
                {
                    // Like the two polling fields below, this is copied as is whenever it is not
                    // null.
                    settingsObject.CurrentInternalVersion = _settingsContainer.CurrentInternalVersion;
                }

                // PollingSetting
                if (_settingsContainer.PollingSetting != null)
                {
                    settingsObject.PollingSetting = _settingsContainer.PollingSetting;
                }
                // PollingPeriod
                if (_settingsContainer.PollingPeriod != null)
                {
                    settingsObject.PollingPeriod = _settingsContainer.PollingPeriod;
                }

                // Every assignment above becomes visible only at this commit; if any step throws
                // first, disposing the transaction discards all of them together.
                realmTransaction.Commit();

                // The snapshot is taken while the Realm instance is still open, after the commit,
                // so it reflects the stored values.
                return settingsObject.ToSettingsData();
            }
        }
    }
}
