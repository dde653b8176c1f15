/*
 * Folder roles that key the grouped result of IBelriVoImapClient.GetFolders.
 */
namespace BelriVo.Core.Protocol {
	public enum BelriVoSpecialFolder {
		All,
		Archive,
		Drafts,
		Flagged,
		Junk,
		Sent,
		Trash,
		Normal
	}
}
