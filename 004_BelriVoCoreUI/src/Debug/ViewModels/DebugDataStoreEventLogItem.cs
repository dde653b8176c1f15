/*
 * Read-only row for the data-store event log list, exposing the fields of one log model. Each
 * property reads the wrapped model on every access and raises no change notification.
 */
using Prism.Navigation;
using Reactive.Bindings;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Debug.Models;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    /// <summary>
    /// DebugDataStoreEventLogPageで表示する用のリストの項目
    /// </summary>
    public class DebugDataStoreEventLogItem
    {
        private DebugDataStoreEventLogItemModel _model;

        public string Time => _model.Time;

        public string EventType => _model.EventType;

        public string MessageId => _model.MessageId;

        public string Subject => _model.Subject;

        public string FolderId => _model.FolderId;

        public DebugDataStoreEventLogItem(DebugDataStoreEventLogItemModel model)
        {
            this._model = model;
        }
    }
}
