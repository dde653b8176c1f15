/*
 * Handles the EULA page on top of `AgreePageViewModel`, keeping a typed `IEulaPageModel` reference
 * alongside what the base class holds. Agreeing tells the model to update the agreed EULA version,
 * then asks the navigation handler to continue with `LaunchAction.AgreeEula`. Disagreeing closes
 * the application. Disposal releases the EULA model.
 */
using System;
using BelriVo.Core.UI.Models;
using Prism.Navigation;

namespace BelriVo.Core.UI.ViewModels
{
    public class EulaPageViewModel : AgreePageViewModel, IDisposable
    {
        private const string LOG_TAG = nameof(EulaPageViewModel);

        private bool _disposed { get; set; }

        private IEulaPageModel _eulaModel;

        /// <summary>
        /// With this constructor `_eulaModel` stays null until `Initialize` sets it.
        /// </summary>
        public EulaPageViewModel()
        {
        }

        public EulaPageViewModel(
            INavigationService navigationService,
            INavigationHandler navigationHandler,
            IEulaPageModel model
            )
            : base(navigationService, navigationHandler, model)
        {
            _eulaModel = model;
        }

        internal void Initialize(
            INavigationService navigationService,
            INavigationHandler navigationHandler,
            IEulaPageModel model,
            Utility.IApplicationCloser applicationCloser
            )
        {
            // The typed reference is set before the base initialization runs.
            _eulaModel = model;
            base.Initialize(navigationService, navigationHandler, model, applicationCloser);
        }

        public override void Agree()
        {
            // Neither call is awaited; the version update is only started before navigation
            // begins.
            _eulaModel.UpdateEulaAgreedVersionCodeAsync();
            _navigationHandler.GotoNextPageAsync(LaunchAction.AgreeEula, NavigationService);
        }

        public override void Disagree()
        {
            _applicationCloser.CloseApplication(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            if (disposing)
            {
                // The null check covers an instance built with the parameterless constructor that
                // was never initialized.
                _eulaModel?.Dispose();
            }
        }

        ~EulaPageViewModel()
        {
            // The finalizer path only sets the flag.
            Dispose(false);
        }
    }
}
