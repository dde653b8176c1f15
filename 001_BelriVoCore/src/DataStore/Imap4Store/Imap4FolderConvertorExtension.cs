/*
 * Lazily wraps each folder of a sequence in a new Imap4Folder; callers materialize the result with
 * ToList.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelriVo.Core.DataStore.Imap4Store {
	public static class Imap4FolderConvertorExtension {
		public static IEnumerable<IFolder> ConvertImap4Folders(this IEnumerable<IFolder> folders) =>
			folders.Select(arg => new Imap4Folder(arg));
	}

}
