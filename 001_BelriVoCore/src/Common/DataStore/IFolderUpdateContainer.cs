/*
 * Converts itself into the FolderUpdateContainer data model.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore {
	public interface IFolderUpdateContainer {
		FolderUpdateContainer ToFolderUpdateContainer();
	}
}
