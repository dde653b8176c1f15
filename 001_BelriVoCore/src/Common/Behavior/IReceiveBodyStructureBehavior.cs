/*
 * Same shape as IGetMessageBodyBehavior, but for a message's body structure: a start call plus a
 * per-message observable.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System;

namespace BelriVo.Core.Common.Behavior {
	public interface IReceiveBodyStructureBehavior {
		void ReceiveBodyStructure(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority);
		IObservable<bool> GetLoadingObservable(IMessage message);
	}
}
