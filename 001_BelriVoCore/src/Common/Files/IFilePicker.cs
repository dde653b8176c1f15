using System;
using System.Collections.Generic;
using Prism.Events;

namespace BelriVo.Core.Common.Files
{
    /// <summary>
    /// Platform file picker. The result arrives as an event rather than a return value, so callers
    /// subscribe before StartPickFile and unsubscribe with the same delegate instance.
    /// </summary>
    public interface IFilePicker
    {
        /// <summary>
        /// Start pick file.
        /// </summary>
        void StartPickFile();

        /// <summary>
        /// Subscribe events.
        /// </summary>
        SubscriptionToken Subscribe(Action<List<FilePickEventValues>> action);

        /// <summary>
        /// Unsubscribe events.
        /// </summary>
        void Unsubscribe(Action<List<FilePickEventValues>> action);

        /// <summary>
        /// Notify picked as event.
        /// </summary>
        void NotifyPicked(List<FilePickResult> result);

        /// <summary>
        /// Notify cancel as event.
        /// </summary>
        void NotifyCanceled();
    }
}
