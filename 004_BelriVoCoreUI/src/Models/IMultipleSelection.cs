/*
 * Declares list selection mode: a title, a mode flag, start and finish calls, select-all,
 * unselect-all and a disposal check.
 */
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    public interface IMultipleSelection
    {
        ReactiveProperty<string> Title { get; }

        ReactiveProperty<bool> IsSelectionMode { get; }

        // リストごとのローカル状態管理

        void StartSelectionMode();

        void FinishSelectionMode();

        void SelectAllItems();

        void UnselectAllItems();

        bool IsDisposed();
    }
}
