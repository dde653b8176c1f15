/*
 * Builds a section header from a title, optional edit-button text and an edit command that runs
 * the supplied asynchronous callback.
 */
using System;
using System.Threading.Tasks;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.ViewModels
{
    public class FolderSettingsHeaderItem : FolderSettingsItem
    {
        public AsyncReactiveCommand EditCommand { get; } = new AsyncReactiveCommand();

        public string Title { get; }

        public string EditButtonText { get; }

        public FolderSettingsHeaderItem(
                FolderSettingsItemType type,
                string title,
                Func<Task> funcTask,
                string editButtonText = ""
            )
            : base(type)
        {
            Title = title;
            EditButtonText = editButtonText;
            // AsyncReactiveCommand disables itself while the callback's task runs, and AddTo ties
            // the subscription to the inherited Disposable.
            EditCommand
                .Subscribe(funcTask)
                .AddTo(Disposable);
        }
    }
}
