/*
 * Declares per-item outcomes for main-page folder edits, with the Success values naming each group
 * type. It also declares an item contract to add, update, delete and look up folders, with a
 * reactive collapsed flag.
 */
using BelriVo.Core.DataStore;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models.Main
{
    public enum OperationResult
    {
        SuccessAccountHeader,
        SuccessSystemFolder,
        SuccessLocalBox,
        SuccessFilter,
        SuccessUserFolder,
        Success,
        Failed
    }

    public interface IItemOperation
    {
        OperationResult AddItem(IFolder item);

        OperationResult UpdateItem(IFolder updatedFolder);

        OperationResult DeleteItem(long removeFolderId);

        bool HasItemById(long itemId);

        ReactiveProperty<bool> Collapsed { get; }
    }
}
