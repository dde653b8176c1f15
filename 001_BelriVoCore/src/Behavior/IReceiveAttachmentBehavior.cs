/*
 * Receives one attachment of a message, chosen by its index.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior {
	public interface IReceiveAttachmentBehavior {
		/// <summary>
		/// Awaitable, with a trigger and an optional priority.
		/// </summary>
		Task ReceiveAttachment(IAccount account, IMessage message, int index, TriggerType trigger, ProtocolTaskPriority? priority);
		/// <summary>
		/// Gives a bool stream keyed by the same message and index.
		/// </summary>
		IObservable<bool> GetAttachmentObservable(IMessage message, int index);
	}
}
