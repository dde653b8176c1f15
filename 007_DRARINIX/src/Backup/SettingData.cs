/*
 * Backs up a settings JSON string and restores it as raw bytes, with all file work delegated to an
 * ISettingData resolved from the dependency container. StartBackup records the root path, takes
 * the JSON from GetSettingInfo, has CreateJsonFile write it and adds the returned size to
 * TotalFileSize. StartRestore keeps the caller's path list in FilePaths only while it runs, so
 * that GetFilePath can find the file ending in the settings directory and JSON name; the bytes
 * read from it are stored in Data. Both flows catch only SettingDataException, call CleanFolder,
 * and return the result code that the nested exception type maps to.
 */
namespace DRARINIX.Backup {
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	using Unity;

	using BelriVo.Core.Dependency;

	/// <summary>
	/// setting data.
	/// </summary>
	public class SettingData {
		public static readonly string SETTING_DIR_NAME = "settings";
		/// <summary>
		/// Both separators matter because the value is appended to the root path (root "/a" gives
		/// "/a/settings/") and is also part of the suffix that restore matches.
		/// </summary>
		public static readonly string DIR_NAME = "/" + SETTING_DIR_NAME + "/";
		/// <summary>
		/// ファイル名定数
		/// </summary>
		public static readonly string JSON_FILE_NAME = "setting_data.json";

		/// <summary> LogTag. </summary>
		static readonly string LOG_TAG = "email";

		/// <summary> バックアップパス. </summary>
		string RootPath;

		/// <summary> バックアップ配下パス. </summary>
		string Path;

		/// <summary> バックアップサイズ. </summary>
		int TotalFileSize;

		/// <summary> バックアップデータ(リストア時に使用する) </summary>
		internal byte[] Data;

		/// <summary> リストア対象のファイルパス </summary>
		List<string> FilePaths = new List<string>();

		/// <summary> アプリデータ操作(B)の取得 </summary>
		/// <returns>アプリデータ操作(B)</returns>
		internal virtual ISettingData GetISettingData() {
			// Resolved again on every call instead of cached, so each call uses the registration
			// in effect at that moment; a subclass can override this to supply another
			// implementation.
			return DependencyManager.Instance.Container.Resolve<ISettingData>(); ;
		}

		/// <summary>
		/// バックアップ開始
		/// </summary>
		/// <returns>The backup result.</returns>
		/// <param name="rootPath">Root path.</param>
		public async Task<SettingDataResult> StartBackup(string rootPath) {
			// Only SettingDataException is caught here; any other exception propagates without
			// CleanFolder being called.
			try {
				// バックアップパスを設定する
				RootPath = rootPath;
				Path = RootPath + DIR_NAME;
				// Reset so that a second backup on the same instance does not add onto the
				// previous total.
				TotalFileSize = 0;

				// 端末から設定情報を取得
				string settingInfoJson = GetSettingInfo();


				// 容量制御用の値を保持しておく
				int wk = TotalFileSize;
				// Jsonファイル 作成
				int size = await CreateJsonFile(RootPath, settingInfoJson);
				// Because the total was reset to 0 above, this equals the size just written: a
				// returned size of 120 leaves TotalFileSize at 120.
				TotalFileSize = wk + size;
			} catch (SettingDataException e) {
				// クリーニングして関数を抜ける
				await CleanFolder(RootPath);
				// バックアップ失敗
				return e.Result;
			}

			// バックアップ完了
			return SettingDataResult.SUCCESS;
		}

		/// <summary>
		/// create json file
		/// </summary>
		/// <param name="rootPath">Root path.</param>
		/// <param name="jsonString">settings</param>
		/// <returns>size</returns>
		protected virtual async Task<int> CreateJsonFile(string rootPath, string jsonString) {
			// The root path, not the "/settings/" subpath, is passed on, so the ISettingData
			// implementation chooses where the file goes under it.
			return await GetISettingData().CreateJsonFile(rootPath, jsonString);
		}

		internal string GetSettingInfo() {
			// The returned JSON is a fixed literal; nothing is queried here.
			string json = "{\"Identifire\": \"123456\"," +
							   "\"Code\": \"AAA-ZZZ\"," +
							   "\"LastUpdate\": \"2017-04-01T09:30:00.000Z\"," +
							   "\"Tags\": [" +
									"{\"Value\": \"Taro\",\"Key\": \"Name\"}," +
									"{\"Value\": 23,\"Key\": \"Age\"}" +
							   "]}";

			return json;
		}


		/// <summary>
		/// リストア開始
		/// </summary>
		/// <returns>The restore result.</returns>
		/// <param name="filePaths">File paths.</param>
		public async Task<SettingDataResult> StartRestore(List<string> filePaths) {
			string jsonFilePath = null;
			try {
				// Cleared first so that a restore that fails or finds no file leaves Data null
				// instead of holding bytes from an earlier run.
				Data = null;

				// file paths をフィールドとして保持する
				this.FilePaths = filePaths;

				// json file取得
				jsonFilePath = GetFilePath(DIR_NAME + JSON_FILE_NAME);
				// A null path means no entry ended with "/settings/setting_data.json". That case
				// returns ERROR_INVALID_PATH without cleanup, and the finally block still clears
				// FilePaths.
				if (jsonFilePath != null) {
					byte[] readData = ReadFile(jsonFilePath);

					// json file から 設定情報を取得
					RestoreSettingInfo(readData);
				} else {
					return SettingDataResult.ERROR_INVALID_PATH;
				}
			} catch (SettingDataException e) {
				// クリーニングして関数を抜ける
				if (jsonFilePath != null) {
					// Cuts the 27-character suffix "/settings/setting_data.json" off the found
					// path to get the backup root, so "/x/bk/settings/setting_data.json" cleans
					// "/x/bk". This only runs when the file was found, for example when ReadFile
					// threw.
					await CleanFolder(jsonFilePath.Substring(0, jsonFilePath.Length - (DIR_NAME + JSON_FILE_NAME).Length));
				}
				// リストア失敗
				return e.Result;
			} finally {
				// file paths であるフィールドを消す
				this.FilePaths = null;
			}

			// リストア完了
			return SettingDataResult.SUCCESS;
		}

		/// <summary>
		/// Stores the bytes as they are; nothing is parsed or validated here.
		/// </summary>
		void RestoreSettingInfo(byte[] settingData) {
			Data = settingData;
		}

		/// <summary>
		/// ファイルのフルパスを取得
		/// </summary>
		/// <returns>The file path.</returns>
		/// <param name="fileName">File name.</param>
		string GetFilePath(string fileName) {
			// FilePaths is null outside StartRestore, and the caller may also pass null, so either
			// case falls through to return null.
			if (this.FilePaths != null) {
				for (int i = 0; i < this.FilePaths.Count; i++) {
					string targetPath = this.FilePaths[i];
					// An ordinal suffix match that includes the leading slash, so
					// "/a/mysettings/setting_data.json" is not accepted; the first matching entry
					// in list order wins.
					if (targetPath.EndsWith(fileName, StringComparison.Ordinal)) {
						return targetPath;
					}
				}
			}

			return null;
		}

		byte[] ReadFile(string path) {
			// Any exception from the ISettingData read passes through to StartRestore, where only
			// SettingDataException subtypes are turned into result codes.
			return GetISettingData().ReadFile(path);
		}

		/// <summary>
		/// バックアップ中ファイルを削除
		/// </summary>
		/// <param name="rootPath">Root path.</param>
		public async Task CleanFolder(string rootPath) {
			// Public and awaited by both flows; the argument is the backup root, not the JSON file
			// path.
			await GetISettingData().CleanFolder(rootPath);
		}

		#region SettingData Exception.
		/// <summary>
		/// 設定ファイルバックアップ.
		/// </summary>
		/// <remarks>設定ファイルバックアップ.</remarks>
		public abstract class SettingDataException : Exception {
			/// <summary>
			/// 設定ファイルバックアップ結果
			/// </summary>
			/// <value>The result.</value>
			public abstract SettingDataResult Result { get; }
			/// <summary>
			/// Each subclass fixes its result code through Result, so a catch of the base type can
			/// return the code without inspecting the concrete type.
			/// </summary>
			public SettingDataException() {
			}
			public SettingDataException(string message, Exception innerException) : base(message, innerException) {
			}
		}

		/// <summary>
		/// json data exception.
		/// </summary>
		public class JsonDataException : SettingDataException {
			public JsonDataException() {
			}
			public JsonDataException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROR_JSON; }
			}
		}

		/// <summary>
		/// invalid path exception.
		/// </summary>
		public class InvalidPathException : SettingDataException {
			public InvalidPathException() {
			}
			public InvalidPathException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROR_INVALID_PATH; }
			}
		}

		/// <summary>
		/// output file exception.
		/// </summary>
		public class OutputFileException : SettingDataException {
			public OutputFileException() {
			}
			public OutputFileException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROR_IO_FILE; }
			}
		}

		/// <summary>
		/// input file exception.
		/// </summary>
		public class InputFileException : SettingDataException {
			public InputFileException() {
			}
			public InputFileException(string message, Exception innerException) : base(message, innerException) {
			}
			/// <summary>
			/// Shares ERROR_IO_FILE with OutputFileException, so read and write failures cannot be
			/// told apart by result code alone.
			/// </summary>
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROR_IO_FILE; }
			}
		}

		/// <summary>
		/// storage full exception.
		/// </summary>
		public class StorageFullException : SettingDataException {
			public StorageFullException() {
			}
			public StorageFullException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROR_STORAGE_FULL; }
			}
		}

		/// <summary>
		/// sd write size over exception.
		/// </summary>
		public class SDWriteSizeOverException : SettingDataException {
			public SDWriteSizeOverException() {
			}
			public SDWriteSizeOverException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROR_OVER_LIMIT_OF_ZIP_SIZE; }
			}
		}

		/// <summary>
		/// not found file exception.
		/// </summary>
		public class NotFoundFileException : SettingDataException {
			public NotFoundFileException() {
			}
			public NotFoundFileException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROT_NOT_FOUND_FILE; }
			}
		}

		/// <summary>
		/// canceled exception.
		/// </summary>
		public class CanceledException : SettingDataException {
			public CanceledException() {
			}
			public CanceledException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.CANCELED; }
			}
		}

		/// <summary>
		/// folder operation exception.
		/// </summary>
		public class FolderOperationException : SettingDataException {
			public FolderOperationException() {
			}
			public FolderOperationException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROR_FOLDER_OPERATION; }
			}
		}

		/// <summary>
		/// Account exception.
		/// </summary>
		public class AccountException : SettingDataException {
			public AccountException() {
			}
			public AccountException(string message, Exception innerException) : base(message, innerException) {
			}
			public override SettingDataResult Result {
				get { return SettingDataResult.ERROR_ACCOUNT; }
			}
		}

		/// <summary>
		/// Setting Data Result
		/// </summary>
		public enum SettingDataResult {
			/// <summary>
			/// SUCCESS is the enum's default value 0, and the members are numbered by position, so
			/// reordering them changes any integer value already stored or compared.
			/// </summary>
			SUCCESS,
			ERROR_INVALID_PATH,
			ERROR_JSON,
			ERROR_IO_FILE,
			ERROR_STORAGE_FULL,
			ERROT_NOT_FOUND_FILE,
			ERROR_OVER_LIMIT_OF_ZIP_SIZE,
			ERROR_FOLDER_OPERATION,
			ERROR_ACCOUNT,
			CANCELED,
			NO_DATA
		};
		#endregion
	}
}
