/*
 * Holds one line of reactive text, and wraps a plain string in a new ReactiveProperty.
 */
using Reactive.Bindings;

namespace BelriVo.Core.UI.ViewModels
{
    public class FolderSettingsSimpleItem : FolderSettingsItem
    {
        public ReactiveProperty<string> Text { get; }

        public FolderSettingsSimpleItem(FolderSettingsItemType type, ReactiveProperty<string> text)
            : base(type)
        {
            Text = text;
            // The item takes ownership of the property, even one passed in, so it is disposed
            // along with the item's Disposable.
            Disposable.Add(Text);
        }

        public FolderSettingsSimpleItem(FolderSettingsItemType type, string text)
            : this(type, new ReactiveProperty<string>(text, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe))
        {
        }
    }
}
