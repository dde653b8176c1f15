/*
 * Starts a message body fetch with an optional priority, and gives a bool observable keyed by that
 * message.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System;

namespace BelriVo.Core.Common.Behavior {
	public interface IGetMessageBodyBehavior {
		void GetMessageBody(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority);
		IObservable<bool> GetLoadingObservable(IMessage message);
	}
}
