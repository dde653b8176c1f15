/*
 * Access mode requested from and returned by IBelriVoMailFolder.Open; None is zero.
 */
namespace BelriVo.Core.Protocol {
	public enum BelriVoFolderAccess {
		None,
		ReadOnly,
		ReadWrite
	}
}
