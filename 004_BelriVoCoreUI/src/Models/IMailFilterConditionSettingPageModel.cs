using System;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Declares a model for editing filter conditions. It exposes three bool ReactiveProperty flags
    /// and a keyword item collection for binding, plus methods that add keyword items, remove them
    /// by index, clear everything and restore conditions from an IFilter.
    /// </summary>
    public interface IMailFilterConditionSettingPageModel : IDisposable
    {
        ReactiveProperty<bool> Flagged { get; }

        ReactiveProperty<bool> Unread { get; }

        ReactiveProperty<bool> HasAttachment { get; }

        ReactiveCollection<KeywordItemModel> KeywordItems { get; }

        ICategoryModel CategoryModel { get; }

        void AddKeywordItem();

        void RemoveKeywordItem(int index);

        void ClearConditions();

        void RestoreConditions(IFilter iFilter);
    }
}
