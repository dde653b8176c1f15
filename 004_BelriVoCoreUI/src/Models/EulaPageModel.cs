/*
 * Sets up the shared agree page for the EULA, in either confirm or read-only mode, by giving it
 * the eula.html asset name and the EULA page title. Once the user agrees,
 * UpdateEulaAgreedVersionCodeAsync stores the current EULA version code in one settings update. It
 * also stores the ad ID and analytics version codes when the version manager has them. It then
 * reports the analytics opt-in status.
 */
using BelriVo.Core.DataStore;
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models
{
    using BelriVo.Core.Utility;
    using BelriVo.Core.UI.Resources;

    /// <summary>
    /// Eula page model.
    /// </summary>
    public class EulaPageModel : AgreePageModel, IEulaPageModel
    {
        private const string LogTag = nameof(EulaPageModel);
        private const string EULA_FILE_NAME = "eula.html";

        private bool _disposed { get; set; }

        public EulaPageModel()
            : base()
        {
        }

        public override void InitializeToConfirm()
        {
            this.IsReadOnlyMode.Value = false;
            this.Setup();
        }

        public override void InitializeToReadOnly()
        {
            this.IsReadOnlyMode.Value = true;
            this.Setup();
        }

        /// <summary>
        /// Both initialize methods set the mode first and then share this step.
        /// </summary>
        private void Setup()
        {
            this.AssetsFileName.Value = EULA_FILE_NAME;
            this.PageTitle.Value = AppResources.EulaPageTitle;
        }

        public virtual async Task UpdateEulaAgreedVersionCodeAsync()
        {
            var versionManager = new AgreementVersionCodeManager(_commonDataStore);
            var builder = _commonDataStore.GetSettingContainerBuilder()
                                            .AgreedEulaVersionCode(versionManager.EulaVersionCode);

            // The optional codes are added to the builder only when a value exists.
            if (versionManager.AdIDVersionCode.HasValue)
            {
                builder.AgreedAdIDVersionCode(versionManager.AdIDVersionCode.Value);
            }

            if (versionManager.AnalyticsVersionCode.HasValue)
            {
                builder.AgreedAnalyticsVersionCode(versionManager.AnalyticsVersionCode.Value);
            }

            // The settings write is awaited before the opt-in notification is sent.
            await _commonDataStore.UpdateSettingsDataAsync(builder.Build());

            await versionManager.NotifyAnalyticsOptedInStatus();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated calls no-ops. No other state is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;
        }

        ~EulaPageModel()
        {
            Dispose(false);
        }
    }
}
