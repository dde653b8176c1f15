/*
 * Handles the analytics consent page. Agree and Disagree each record the user's choice through
 * IAnalyticsPageModel, then either go to the next launch page or close, as the model decides. The
 * model is kept in a separate field as well as being given to the base class. Either the injected
 * constructor, or the parameterless one followed by Initialize, must set that field before Agree
 * or Disagree runs.
 */
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Utility;
using Prism.Navigation;
using Prism.Unity;
using Prism.Events;
using BelriVo.Core.Dependency;
using Prism.Logging;

namespace BelriVo.Core.UI.ViewModels
{
    public class AnalyticsPageViewModel : AgreePageViewModel
    {
        private const string LOG_TAG = "AnalyticsPageViewModel";

        private IAnalyticsPageModel _analyticsModel;

        public AnalyticsPageViewModel(INavigationService navigationService, INavigationHandler navigationHandler, IAnalyticsPageModel model)
            : base(navigationService, navigationHandler, model)
        {
            _analyticsModel = model;
        }

        internal AnalyticsPageViewModel()
        {
        }

        internal void Initialize(INavigationService navigationService, INavigationHandler navigationHandler, IAnalyticsPageModel model, IApplicationCloser applicationCloser)
        {
            _analyticsModel = model;

            base.Initialize(navigationService, navigationHandler, model, applicationCloser);
        }

        public override async void Agree()
        {
            // Navigation waits until the choice has been recorded; if AnalyticsAgreed throws,
            // GoToNext is not reached, and because the method is async void the caller cannot
            // observe the exception.
            await _analyticsModel.AnalyticsAgreed();
            GoToNext();
        }

        public override async void Disagree()
        {
            await _analyticsModel.AnalyticsDisagreed();
            GoToNext();
        }

        private void GoToNext()
        {
            // The same branch serves both answers, so agreeing and disagreeing lead to the same
            // page or to the same close.
            if (_analyticsModel.IsGoToNextPage())
            {
                _navigationHandler.GotoNextPageAsync(LaunchAction.ShowAnalyticsAgreement, this.NavigationService);
            }
            else
            {
                Close();
            }
        }
    }
}
