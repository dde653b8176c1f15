/*
 * Message wrapper that adds nothing beyond the base container's constructor.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core.DataStore.Imap4Store
{

	public class Imap4Message : ContainterMessage
	{
		public Imap4Message(IMessage message) : base(message) {}
	}
}
