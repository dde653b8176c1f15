/*
 * Identifies a message by account, message and folder id; Flag, Status and Read are nullable, so
 * each may be absent.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core {
	public interface IFlagsContainer
	{
		int AccountId { get; }
		long MessageId { get; }
		long FolderId { get; }
		bool? Flag { get; }
		int? Status { get; }
		bool? Read { get; }

		FlagsContainer ToFlagsContainer();
	}
}
