/*
 * Internal helper that turns remote folders into stored IFolder entries and gives the server-side
 * name for a system FolderType.
 */
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	interface IFolderTypeResolver {
		List<IFolder> ConvertNormalFolder(CommonDataStore dataStore, IAccount account, List<IBelriVoMailFolder> folders);
		string ResolveSystemFolderName(FolderType type);
	}
}
