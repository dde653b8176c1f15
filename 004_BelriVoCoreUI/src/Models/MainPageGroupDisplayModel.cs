/*
 * Wraps one MainPageGroupModel as an observable list of its item models, so a view can bind a
 * group header and its rows to one object. The scalar properties read straight through to the
 * wrapped model, and the reactive properties hand out the model's own ReactiveProperty instances.
 * The wrapper owns the model: the model, and each reactive property read through it, go into one
 * CompositeDisposable that Dispose empties.
 */
using System;
using System.Reactive.Disposables;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Extensions;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.Models
{
    public class MainPageGroupDisplayModel : ReactiveCollection<MainPageItemModel>, IDisposable
    {
        private readonly MainPageGroupModel _model;
        private bool _disposed;

        #region property
        public int Identifier => _model.Identifier;
        public int? ParentIdentifier => _model.ParentIdentifier;
        public int? AccountId => _model.AccountId;
        public bool Archived => _model.AccountProtocolType == ProtocolType.ARCHIVED;
        public MainPageGroupType GroupType => _model.GroupType;
        /// <summary>
        /// Each read adds the model's property to _disposable, so a property handed out here is
        /// disposed along with this wrapper.
        /// </summary>
        public ReactiveProperty<MainPageGroupLevel> GroupLevel => _model.GroupLevel.AddTo(_disposable);
        public ReactiveProperty<string> Title => _model.Title.AddTo(_disposable);
        public ReactiveProperty<bool> Collapsed => _model.Collapsed.AddTo(_disposable);
        public ReactiveProperty<string> SettingsButtonTitle => _model.SettingsButtonTitle.AddTo(_disposable);
        public ReactiveProperty<bool> SeparatorVisibility => _model.SeparatorVisibility.AddTo(_disposable);
        public ReactiveProperty<bool> CollapsedVisibility => _model.CollapsedVisibility.AddTo(_disposable);
        #endregion
        
        /// <summary>
        /// Field initializers run before the constructor body, so this exists for the constructor's
        /// AddTo even though it is declared below the properties.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public MainPageGroupDisplayModel(MainPageGroupModel model)
        {
            _model = model;
            _model.AddTo(_disposable);
        }

        ~MainPageGroupDisplayModel() => Dispose(false);
        #region dispose pattern
        /// <summary>
        /// Hides the collection's Dispose: the wrapped model and its properties go first, then the
        /// base collection releases its own resources.
        /// </summary>
        public new void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
            base.Dispose();
        }

        public void Dispose(bool disposing)
        {
            // A repeated call returns here, so the composite is disposed once.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            _disposable.Dispose();
        }
        #endregion
    }
}
