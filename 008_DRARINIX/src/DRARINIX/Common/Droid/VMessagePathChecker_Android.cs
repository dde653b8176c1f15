/*
 * Decides whether paths sent with backup requests may be used for export, import, file deletion or
 * directory import. IsValidPath runs first in each check. It rejects empty paths and paths that
 * canonically lie under the app's files directory, but lets the exact in-app backup directory
 * through. The path or its parent is then canonicalized and accepted only if it ends with one of
 * the fixed directory suffixes. Canonicalizing resolves ".." segments and symbolic links, so the
 * tests apply to the real location.
 */
using System;
using Android.App;
using DRARINIX.Backup;
using Java.IO;

namespace DRARINIX.Common.Droid
{
	public class VMessagePathChecker_Android : IVMessagePathChecker
	{
		private static readonly string Separator = "/";

		private static readonly string AU_CLOUD_DIRECTORY = "auCloudTemporary";
		private static readonly string AU_SD_BACKUP_DIRECTORY = "ausdbackupTemporary";
		private static readonly string SH_DIRECTORY = "PRIVATE" + Separator + "SHARP" + Separator + "BACKUP" + Separator + "MAIL";
		private static readonly string FP_DIRECTORY = "private" + Separator + "au" + Separator + "ML";

		private static readonly string IMPORT_PATH = ".importEmail";
		private static readonly string EXPORT_PATH = ".exportEmail";

		private static readonly string ROOT_PATH = "";
		/// <summary>
		/// ROOT_PATH is empty, so this becomes "/auCloudTemporary/.exportEmail". The leading slash
		/// makes the suffix match a whole directory name: "/x/auCloudTemporary/.exportEmail"
		/// matches, but "/x/myauCloudTemporary/.exportEmail" does not.
		/// </summary>
		private static readonly string AU_CLOUD_EXPORT = ROOT_PATH + Separator + AU_CLOUD_DIRECTORY + Separator + EXPORT_PATH;
		private static readonly string AU_SD_EXPORT = ROOT_PATH + Separator + AU_SD_BACKUP_DIRECTORY + Separator + EXPORT_PATH;

		private static readonly string AU_CLOUD_IMPORT = ROOT_PATH + Separator + AU_CLOUD_DIRECTORY + Separator + IMPORT_PATH;
		private static readonly string AU_SD_IMPORT = ROOT_PATH + Separator + AU_SD_BACKUP_DIRECTORY + Separator + IMPORT_PATH;
		private static readonly string SH_INBOX_IMPORT = SH_DIRECTORY + Separator + "INBOX";
		private static readonly string SH_SENTBOX_IMPORT = SH_DIRECTORY + Separator + "SENTBOX";
		private static readonly string SH_OUTBOX_IMPORT = SH_DIRECTORY + Separator + "OUTBOX";

		/// <summary>
		/// The canonical path of the app's internal files directory, used both for the prefix
		/// rejection and for the in-app backup path.
		/// </summary>
		public string FilesDir { get; set; } = Application.Context.FilesDir.CanonicalPath;

		#region Public function

		/// <summary>
		/// エクスポートメール保存先として相応しいかチェックする
		/// </summary>
		public bool IsValidExportPath(string path)
		{
			if (!IsValidPath(path))
			{
				return false;
			}

			string directoryPath;
			try
			{
				File directory = new File(path);
				// The directory and its parents are created first. Existence is then checked,
				// because Mkdirs also returns false when the directory already exists.
				directory.Mkdirs();
				if (!directory.Exists())
				{
					return false;
				}
				directoryPath = directory.CanonicalPath;
				path = directoryPath;
			}
			catch (IOException)
			{
				return false;
			}

			if (directoryPath.EndsWith(AU_CLOUD_EXPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else if (directoryPath.EndsWith(AU_SD_EXPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else if (IsInAppBackupPath(path))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// インポートメール読み込み先として相応しいかチェックする
		/// </summary>
		public bool IsValidImportPath(string path)
		{
			if (!IsValidPath(path))
			{
				return false;
			}

			// The parent directory is tested, so the file must sit directly inside an accepted
			// directory. For example, ".../ausdbackupTemporary/.importEmail/file" has a parent
			// ending in AU_SD_IMPORT and is accepted.
			File file = new File(path);
			File parentDirectory = new File(file.Parent);
			path = parentDirectory.CanonicalPath;

			if (path.EndsWith(AU_CLOUD_IMPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else if (path.EndsWith(AU_SD_IMPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else if (path.EndsWith(SH_INBOX_IMPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else if (path.EndsWith(SH_OUTBOX_IMPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else if (path.EndsWith(SH_SENTBOX_IMPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// インポートメール読み込み先ファイルを削除する対象として、
		/// 相応しいかチェックする。
		/// 相応しい条件は
		/// 1.auCloudTemporary/.importEmail
		/// 2.ausdbackupTemporary/.importEmail
		/// に存在すること。指定ファイルはこれらのいずれかに存在すること
		/// </summary>
		public bool IsValidImportPathForDelete(string path)
		{
			if (!IsValidPath(path))
			{
				return false;
			}

			// The file itself is canonicalized first, so a linked file is judged by the directory
			// of its target.
			File file = new File(path).CanonicalFile;
			File parentDirectory = new File(file.Parent);
			path = parentDirectory.CanonicalPath;

			if (path.EndsWith(AU_CLOUD_IMPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else if (path.EndsWith(AU_SD_IMPORT, StringComparison.Ordinal))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// インポートメールとして ディレクトリが送られてきたときに、
		/// 相応しいかチェックする
		/// </summary>
		public bool IsValidImportPathForDirectory(string path)
		{
			if (!IsValidPath(path))
			{
				return false;
			}

			try
			{
				File directory = new File(path);
				// The path must be an existing directory. Anything else is rejected.
				if (!directory.IsDirectory)
				{
					return false;
				}

				path = directory.CanonicalPath;
			}
			catch (IOException)
			{
				return false;
			}

			// This suffix is compared ignoring case, unlike the other checks.
			if (path.EndsWith(FP_DIRECTORY, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 指定されたパスが保存先として相応しいかチェック
		/// </summary>
		private bool IsValidPath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			// The in-app backup directory lies inside FilesDir, so it must be accepted here before
			// the prefix test would reject it.
			if (IsInAppBackupPath(path))
			{
				return true;
			}

			File file = new File(path);
			path = file.CanonicalPath;
			// Example: with FilesDir "/data/app/files", "/data/app/files/../files/x" canonicalizes
			// to "/data/app/files/x" and is rejected.
			if (path.StartsWith(FilesDir, StringComparison.Ordinal))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		#endregion

		// アプリ内の固定バックアップディレクトリであるかどうか
		internal bool IsInAppBackupPath(string path)
		{
			// An exact string comparison with no canonicalization, so a trailing slash or an
			// equivalent relative form does not match.
			return path.Equals(FilesDir + "/backup");
		}
	}
}
