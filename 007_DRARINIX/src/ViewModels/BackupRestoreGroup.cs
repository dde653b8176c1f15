/*
 * Pairs display titles with the commands they run, and gathers such items into an observable
 * collection that carries its own group heading, so a grouped list can bind to both.
 */
using Prism.Commands;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace DRARINIX.ViewModels
{
    public class BackupRestoreGroupItem
    {
        public string Title {get;}
        public DelegateCommand Command {get;}

        public BackupRestoreGroupItem(string title, DelegateCommand command)
        {
            Title = title;
            Command = command;
        }
    }

    public class BackupRestoreGroupModel: ReactiveCollection<BackupRestoreGroupItem>
    {
        public string GroupTitle {get;}

        public BackupRestoreGroupModel(string title)
        {
            GroupTitle = title;
        }
    }
}
