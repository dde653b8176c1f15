/*
 * Starts provisioning, other or one-touch setting, and publishes a result type with an optional
 * account. Subscribers receive it and get a Prism token back.
 */
using System;
using BelriVo.Core;

namespace DRARINIX.Provisioning
{
    public interface IMimapSettingService
    {
        void StartProvSetting();
        void StartOtherSetting();
        void StartOnetouchSetting(string address);
        Prism.Events.SubscriptionToken Subscribe(Action<MimapSettingEventValues> action);
        void NotifyResult(MimapSettingEventType type, IAccount account = null);
    }
}
