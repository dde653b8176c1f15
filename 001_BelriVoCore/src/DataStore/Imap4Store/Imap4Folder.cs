/*
 * Folder wrapper whose sync is enabled for every folder type except LocalBox.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core.DataStore.Imap4Store
{

	public class Imap4Folder : ContainerFolder
	{
		public override bool IsSyncEnabled => FolderType != FolderType.LocalBox;
		public Imap4Folder(IFolder folder) : base(folder) {}
	}
}
