/*
 * Exposes four SIM values (Line1Number, SubscriberId, SimCountryIso and SimState) for a debug
 * page. Each value comes as three bindable properties: the device's value, a custom value and a
 * selected index. UpdateSelection is the one method, and the interface is disposable.
 */
using System;
using BelriVo.Core.Common.Utility;
using Reactive.Bindings;

namespace DRARINIX.Debug.Models
{
    public interface IDebugSimInformationSettingPageModel : IDisposable
    {
        ReactiveProperty<string> DeviceLine1Number { get; }
        ReactiveProperty<string> CustomLine1Number { get; }
        ReactiveProperty<int> Line1NumberSelectedIndex { get; }

        ReactiveProperty<string> DeviceSubscriberId { get; }
        ReactiveProperty<string> CustomSubscriberId { get; }
        ReactiveProperty<int> SubscriberIdSelectedIndex { get; }

        ReactiveProperty<string> DeviceSimCountryIso { get; }
        ReactiveProperty<string> CustomSimCountryIso { get; }
        ReactiveProperty<int> SimCountryIsoSelectedIndex { get; }

        ReactiveProperty<SimState> DeviceSimState { get; }
        /// <summary>
        /// Nullable, unlike DeviceSimState, so the custom slot can hold no state at all while the
        /// device slot always holds a SimState value.
        /// </summary>
        ReactiveProperty<SimState?> CustomSimState { get; }
        ReactiveProperty<int> SimStateSelectedIndex { get; }

        void UpdateSelection();
    }
}
