/*
 * Resolves the worker starter from the Unity container each time the command runs and starts it
 * after the delay typed by the user, which defaults to "10".
 */
using BelriVo.Core;
using BelriVo.Core.Dependency;
using Prism.Commands;
using Prism.Navigation;
using Reactive.Bindings;
using Unity;
using DRARINIX.Dependency;

namespace DRARINIX.Debug.ViewModels 
{
    public class DebugUpdateMessageWorkerPageViewModel
    {
        private const string Tag = "DebugUpdateMessageWorkerPageViewModel";

        public DelegateCommand StartWorkerCommand { get; }
        public ReactiveProperty<string> DelaySeconds { get; } = new ReactiveProperty<string>("10", ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        public DebugUpdateMessageWorkerPageViewModel()
        {
            StartWorkerCommand = new DelegateCommand(StartService);
        }

        private void StartService()
        {
            var service =
                DependencyManager.Instance.Container.Resolve<IDebugUpdateMessageWorkerStarter>();
            if (int.TryParse(DelaySeconds.Value, out var seconds))
            {
                // The entered delay is in seconds and is converted to milliseconds; for example,
                // 10 becomes 10000.
                service.StartWorker(seconds * 1000);
            }
            else
            {
                // Non-integer text, including empty input, starts nothing and shows a message
                // instead.
                QLMessage.Show("数値のみ入力してください");
            }
        }
    }
}
