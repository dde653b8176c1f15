/*
 * Shows live runtime information on a debug page. Every three seconds, and on each arrival at the
 * page, it asks the injected IDebugSystemInfo to fill a reused dictionary and publishes the result
 * as one formatted string in SystemInfo. The timer starts in the constructor and runs until
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using System.Reactive.Disposables;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;
using BelriVo.Core.UI.Debug.Utility;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugSystemInfoPageViewModel : INavigationAware, IDisposable
    {
        private readonly IDebugSystemInfo _debugSystemInfo;
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        /// <summary>
        /// Kept across refreshes. Providers overwrite keys, so values are updated in place, and a
        /// key that stops being written keeps its last value.
        /// </summary>
        private readonly IDictionary<string, string> _infoDict = new Dictionary<string, string>();

        public Command ForceGcCommand { get; }

        public ReactiveProperty<string> SystemInfo { get; } = new ReactiveProperty<string>();

        public DebugSystemInfoPageViewModel(IDebugSystemInfo debugSystemInfo)
        {
            _debugSystemInfo = debugSystemInfo;

            ForceGcCommand = new Command(this.ForceGc);

            // The subscription is held in _disposable, so Dispose is what stops the three-second
            // ticks.
            Observable.Interval(TimeSpan.FromSeconds(3))
                .Subscribe(_ => { this.Refresh(); })
                .AddTo(_disposable);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            this.Refresh();
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        private void Refresh()
        {
            this.SystemInfo.Value = this.BuildSystemInfo();
        }

        private string BuildSystemInfo()
        {
            _debugSystemInfo.GetSystemInfo(_infoDict);

            var builder = new StringBuilder();
            foreach (var keyValue in _infoDict)
            {
                // "{0,32}" right-aligns each value in 32 characters, so "512" becomes 29 spaces
                // followed by 512; longer values are not cut.
                builder.Append(keyValue.Key)
                    .Append(":")
                    .AppendLine()
                    .Append(string.Format("{0,32}", keyValue.Value))
                    .AppendLine();
            }

            return builder.ToString();
        }

        private void ForceGc()
        {
        }


        #region IDisposable Support

        public void Dispose()
        {
            _disposable.Dispose();
        }

        #endregion
    }
}
