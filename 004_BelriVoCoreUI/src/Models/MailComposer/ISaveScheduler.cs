/*
 * Declares Delay or Immediate save requests and a scheduler that raises OnSave with a bool.
 */
using System;

namespace BelriVo.Core.UI.Models.MailComposer
{
    public enum SaveRequest
    {
        Delay,
        Immediate
    }

    public interface ISaveScheduler : IDisposable
    {
        event Action<bool> OnSave;

        void ScheduleSave(SaveRequest request, bool forceSyncRemote);
    }
}
