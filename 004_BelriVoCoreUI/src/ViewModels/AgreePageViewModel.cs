/*
 * Abstract base for a page that shows a document named by an assets file, tracks whether it has
 * been read, and leaves the agree and disagree decisions to subclasses. The DI constructor
 * resolves an application closer from the global container and passes everything to Initialize,
 * which sets the dependencies and wires the four commands. Initialize is internal, so code in the
 * same assembly can supply its own closer. Each navigation to the page initialises the model with
 * a new CommonDataStore and the navigation parameters. Close goes back, and ReadComplete forwards
 * to the model.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Utility;
using Prism.Navigation;
using Prism.Unity;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.ViewModels
{
	public abstract class AgreePageViewModel : CustomNavigationViewModelBase, IDisposable, INavigatedAware
    {
		private const string LOG_TAG = nameof(AgreePageViewModel);

        protected INavigationHandler _navigationHandler;

		protected IAgreePageModel _model { get; set; }

		protected IApplicationCloser _applicationCloser;

		public Command AgreeCommand { get; set; }
		public Command DisagreeCommand { get; set; }
		public Command CloseCommand { get; set; }
		public Command ReadCompleteCommand { get; set; }

		/// <summary>
		/// Each read returns the model's property and adds it to _disposable, so reading any of
		/// these before the model is set fails.
		/// </summary>
		public ReactiveProperty<bool> IsReadOnlyMode => _model.IsReadOnlyMode.AddTo(_disposable);
		public ReactiveProperty<bool> IsReadComplete => _model.IsReadComplete.AddTo(_disposable);
		public ReactiveProperty<string> AssetsFileName => _model.AssetsFileName.AddTo(_disposable);
		public ReactiveProperty<string> PageTitle => _model.PageTitle.AddTo(_disposable);

		#region Disposable

		private bool _disposed { get; set; } = false;
        protected CompositeDisposable _disposable { get; } = new CompositeDisposable();

		#endregion

		/// <summary>
		/// This constructor leaves the model and the commands unset until Initialize is called.
		/// </summary>
		public AgreePageViewModel()
		{
            
		}

        public AgreePageViewModel(INavigationService navigationService,
                                  INavigationHandler navigationHandler,
                                  IAgreePageModel model) :
                                  base(navigationService)
        {
            // The closer comes from the global container rather than from constructor injection.
            var applicationCloser = DependencyManager.Instance.Container.Resolve<IApplicationCloser>();
            Initialize(navigationService, navigationHandler, model, applicationCloser);
		}

		internal void Initialize(INavigationService navigationService, 
						         INavigationHandler navigationHandler, 
						         IAgreePageModel model,
                                 IApplicationCloser applicationCloser)
		{
			_model = model;

			_navigationHandler = navigationHandler;

			_applicationCloser = applicationCloser;

			AgreeCommand = new Command(Agree);
			DisagreeCommand = new Command(Disagree);
			CloseCommand = new Command(Close);
			ReadCompleteCommand = new Command(ReadComplete);
		}

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
			// A new CommonDataStore is created for every navigation to the page.
			_model.Initialize(new CommonDataStore(), parameters);
        }

		public abstract void Agree();
		public abstract void Disagree();

		public virtual void Close()
		{
			// The task from GoBackAsync is not awaited, so Close returns before navigation
			// completes; subclasses may override this.
			NavigationService.GoBackAsync();
		}

		public virtual void ReadComplete()
		{
			_model.ReadComplete();
		}

        #region Disposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Subclasses that override this should call the base method so that _disposable is
        /// released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();
            }
        }
        ~AgreePageViewModel()
        {
            Dispose(false);
        }
        #endregion
    }
}
