/*
 * Writes a JSON string as an encrypted file in a settings subfolder of a given root directory,
 * reads such a file back as decrypted bytes, and deletes that subfolder. SettingData_Android
 * checks the root path and resolves folders and files through the storage plugin. It then hands
 * each file stream to CipherStreamIOFactory, a process-wide singleton that wraps the stream in an
 * AES/CBC cipher stream. Ciphers come from bounded queues and go back to them only when the
 * wrapping stream is closed, so every cipher stream must be closed. Java-layer failures are
 * rewrapped as OutputFileException, while a bad root path surfaces as InvalidPathException.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Android.Provider;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data;
using BelriVo.Core.Logging;
using BelriVo.Core.Utility.Extensions;
using Java.IO;
using Java.Util.Concurrent;
using Javax.Crypto;
using Javax.Crypto.Spec;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.Types;

namespace DRARINIX.Common.Droid.Backup
{
    public class SettingData_Android : DRARINIX.Backup.ISettingData
    {
        /// <summary>ログ用TAG</summary>
        private static readonly String LOG_TAG = "SettingData_Android";

        /// <summary>
        /// Wraps the work in TaskUtil.RunSync. It returns the JSON's length in UTF-16 units, or 0
        /// for an empty string, in which case no folder or file is created. The count is
        /// characters, not bytes written: for example "{}" yields 2, while the encrypted file holds
        /// 16 bytes.
        /// </summary>
        public Task<int> CreateJsonFile(String rootPath, String jsonString)
        {
            return TaskUtil.RunSync<int>(() =>
            {
                int jsonFileLength = 0;
                try
                {
                    // Throws InvalidPathException for a null, empty or non-existent root. The
                    // matching catch below rethrows it unchanged instead of wrapping it.
                    CheckRootPath(rootPath);
                    Java.Lang.String javaString = new Java.Lang.String(jsonString);
                    jsonFileLength = javaString.Length();
                    if (jsonFileLength == 0)
                    {
                        // jsonファイルのサイズが0の場合は出力しない
                        return 0;
                    }
                    IFolder externalRootFolder = LocalStorage.FileSystem.GetFolderFromPath(rootPath);
                    // OpenIfExists lets repeated backups reuse the existing settings folder and
                    // file instead of failing on a name collision.
                    IFolder externalSettingFolder = externalRootFolder.CreateFolder(DRARINIX.Backup.SettingData.SETTING_DIR_NAME, CreationCollisionOption.OpenIfExists);
                    IFile jsonFile = externalSettingFolder.CreateFile(DRARINIX.Backup.SettingData.JSON_FILE_NAME, CreationCollisionOption.OpenIfExists);
                    CipherStreamIOFactory factory = CipherStreamIOFactory.GetInstance();
                    using (Stream outputStream = jsonFile.Open(FileAccess.ReadWrite))
                    {
                        CipherOutputStream cipherStream = null;
                        try
                        {
                            cipherStream = factory.CreateOutputStream(outputStream);
                            // GetBytes encodes with the Java default charset, and the cipher
                            // encrypts the bytes before they reach the file stream.
                            cipherStream.Write(javaString.GetBytes());
                            cipherStream.Flush();
                        }
                        catch (Java.Lang.Exception e)
                        {
                            throw new DRARINIX.Backup.SettingData.OutputFileException("Exception while Write outputStream", e);
                        }
                        finally
                        {
                            // The final padded block is produced only when the cipher stream is
                            // closed, so this Close completes the ciphertext. It also returns the
                            // cipher to the encrypt pool, and it runs even when the write failed.
                            if (cipherStream != null)
                            {
                                cipherStream.Close();
                            }
                        }
                    }
                }
                catch (DRARINIX.Backup.SettingData.InvalidPathException) {
                    throw;
                }
                catch (Java.Lang.Exception e)
                {
                    // Java exceptions raised outside the inner write block, such as during folder
                    // or file resolution, get a different message from write failures, so the
                    // message shows which stage failed.
                    throw new DRARINIX.Backup.SettingData.OutputFileException("Exception while CreateJsonFile", e);
                }
                return jsonFileLength;
            });
        }
        /// <summary>
        /// Opens the file at path, decrypts it with a pooled decrypt cipher and returns the whole
        /// plaintext. Unlike the other public methods it runs directly rather than through
        /// TaskUtil, and it does not check the path first.
        /// </summary>
        public byte[] ReadFile(String path)
        {
            byte[] byteArray;
            {
                IFile file = LocalStorage.FileSystem.GetFileFromPath(path);
                CipherStreamIOFactory factory = CipherStreamIOFactory.GetInstance();
                using (Stream inputStream = file.Open(FileAccess.ReadWrite))
                {
                    CipherInputStream cipherStream = null;
                    try
                    {
                        cipherStream = factory.CreateInputStream(inputStream);
                        // ConvertByte reads to end of stream, so the cipher stream finishes the
                        // last block and strips the padding before the bytes are returned.
                        byteArray = ConvertByte(cipherStream);
                    }
                    catch (Java.Lang.Exception e)
                    {
                        throw new DRARINIX.Backup.SettingData.OutputFileException("Exception while ReadFile", e);
                    }
                    finally
                    {
                        // Closing hands the decrypt cipher back to its pool. If cipher creation
                        // failed, cipherStream is still null and there is nothing to return.
                        if (cipherStream != null)
                        {
                            cipherStream.Close();
                        }
                    }

                }
            }
            return byteArray;
        }

        /// <summary>
        /// Deletes the settings folder under rootPath together with its contents. CreateFolder with
        /// OpenIfExists creates the folder if it is absent, so there is always a folder to delete.
        /// An invalid root is logged and swallowed, so callers get a completed task rather than an
        /// error; other exceptions are not caught here.
        /// </summary>
        public Task CleanFolder(String rootPath)
        {
            return TaskUtil.RunSync(() =>
            {
                try
                {
                    CheckRootPath(rootPath);
                    IFolder externalRootFolder = LocalStorage.FileSystem.GetFolderFromPath(rootPath);
                    IFolder externalSettingFolder = externalRootFolder.CreateFolder(DRARINIX.Backup.SettingData.SETTING_DIR_NAME, CreationCollisionOption.OpenIfExists);
                    if (externalSettingFolder != null)
                    {
                        externalSettingFolder.DeleteRecursively();
                    }
                }
                catch (DRARINIX.Backup.SettingData.InvalidPathException e)
                {
                    Logging.Error(LOG_TAG, "SettingData::CleanFolder() rootPath error", e);
                }
            });
        }

        /// <summary>
        /// Rejects null or empty paths and paths that are not existing directories; a path to an
        /// existing file also fails the Directory.Exists check.
        /// </summary>
        private void CheckRootPath(String rootPath)
        {
            if (string.IsNullOrEmpty(rootPath))
            {
                throw new DRARINIX.Backup.SettingData.InvalidPathException();
            }
            if (!System.IO.Directory.Exists(rootPath))
            {
                throw new DRARINIX.Backup.SettingData.InvalidPathException();
            }
        }

        /// <summary>
        /// Copies the stream into memory in reads of up to 1024 bytes until Read returns -1, and a
        /// read of 0 simply loops again. The stream is not closed here, because the caller owns it.
        /// </summary>
        private byte[] ConvertByte(Java.IO.InputStream inputStream)
        {
            ByteArrayOutputStream output = new ByteArrayOutputStream();
            byte[] buffer = new byte[1024];

            while (true)
            {
                int length = inputStream.Read(buffer);
                if (length < 0)
                {
                    break;
                }
                output.Write(buffer, 0, length);
            }

            return output.ToByteArray();
        }

    }
    /// <summary>
    /// 暗号化・復号化用のCipherストリームを作成するクラス
    /// </summary>
    ///
    /// <remarks> 
    /// Cipherをプールして使い回します。全体でシングルトンとなっています。
    /// </remarks>
    class CipherStreamIOFactory
    {
        private static readonly String TAG = "CipherFileIO";
        private static readonly object _lock = new object();
        /// <summary>
        /// Created lazily under _lock by GetInstance. The constructor is public, so other instances
        /// can exist, but every instance shares the static pools.
        /// </summary>
        private static CipherStreamIOFactory Instance;

        /// <summary>
        /// Each pool holds at most 5 idle ciphers. Poll returns null when a pool is empty, and
        /// Offer drops the cipher when the pool is full.
        /// </summary>
        private static readonly ArrayBlockingQueue PoolOfCipherForDecode = new ArrayBlockingQueue(5);
        private static readonly ArrayBlockingQueue PoolOfCipherForEncode = new ArrayBlockingQueue(5);

        /// <summary>
        /// Both arrays are KeyLength (16) bytes, which selects AES-128.
        /// </summary>
        private byte[] Key;
        private byte[] Iv;

        private static readonly byte[] _x0 = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private const int KeyLength = 16;

        public static CipherStreamIOFactory GetInstance()
        {
            lock (_lock)
            {
                if (Instance == null)
                {
                    Instance = new CipherStreamIOFactory();
                }
                return Instance;
            }
        }

        /// <summary>
        /// Builds a 16-byte array: _x0 fills the first 8 bytes and a second 8-byte array fills the
        /// last 8.
        /// </summary>
        public static byte[] GetX()
        {
            // _x0とsourceを連結したbyte配列を生成する
            byte[] x = new byte[KeyLength];
            // _x0をコピー
            Array.Copy(_x0, x, _x0.Length);

            // sourceをコピー
            byte[] source = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            Array.Copy(source, 0, x, _x0.Length, source.Length);

            return x;
        }

        public CipherStreamIOFactory()
        {
            Key = GetX();

            // Iv gets its own 16-byte array, filled by copying all of Key.
            Iv = new byte[KeyLength];
            Array.Copy(Key, 0, Iv, 0, Iv.Length);
        }

        /// <summary>
        /// Each call builds a new cipher from the BouncyCastle provider ("BC") and initialises it
        /// for the given mode. GetInstance and Init can throw GeneralSecurityException, which the
        /// callers log and rethrow.
        /// </summary>
        private Cipher CreateCipher(CipherMode opmode)
        {
            var secretKeySpec = new SecretKeySpec(Key, "AES");

            var ivParameterSpec = new IvParameterSpec(Iv);

            // CBC with PKCS5 padding always outputs a multiple of 16 bytes. For example, 2 bytes
            // of plaintext encrypt to 16 bytes and 16 bytes encrypt to 32.
            var cipher = Cipher.GetInstance("AES/CBC/PKCS5Padding", "BC");

            cipher.Init(opmode, secretKeySpec, ivParameterSpec);
            return cipher;
        }

        /// <summary>
        /// 暗号化出力ストリームを作成する
        /// プールからCipherを取得し、なければ作成して、
        /// 暗号化出力用のCipherOutputStreamのインスタンスを作成します。
        /// </summary>
        /// <param name="outputStream">出力先ストリーム</param>
        /// <returns>暗号化出力用のCipherOutputStreamインスタンス</returns>
        public CipherOutputStream CreateOutputStream(System.IO.Stream outputStream)
        {
            // A pooled cipher is reused as it is. The final step run when its previous stream
            // closed reset it to the state after Init, so it keeps the same key and IV.
            Cipher cipher = (Cipher)PoolOfCipherForEncode.Poll();
            if (cipher == null)
            {
                try
                {
                    cipher = CreateCipher(CipherMode.EncryptMode);
                }
                catch (Java.Security.GeneralSecurityException e)
                {
                    BelriVo.Core.Logging.Logging.Error(TAG, "createOutputStream: cannot create cipher", e);
                    throw;
                }
            }
            // true marks the stream as encrypting, so its Close returns the cipher to the encrypt
            // pool.
            return new SettingDataCipherOutputStream(outputStream, cipher, true);
        }

        /// <summary>
        /// 復号化入力ストリームを作成する
        /// プールからCipherを取得し、なければ作成して、
        /// 復号化入力用のCipherInputStreamのインスタンスを作成します。
        /// </summary>
        /// <param name="inputStream">暗号化された入力ストリーム</param>
        /// <returns>復号化入力用のCipherInputStreamインスタンス</returns>
        public CipherInputStream CreateInputStream(System.IO.Stream inputStream)
        {
            // Same pooling as CreateOutputStream, but it draws from the decrypt pool and
            // initialises new ciphers in DecryptMode.
            Cipher cipher = (Cipher)PoolOfCipherForDecode.Poll();
            if (cipher == null)
            {
                try
                {
                    cipher = CreateCipher(CipherMode.DecryptMode);
                }
                catch (Java.Security.GeneralSecurityException e)
                {
                    Logging.Error(TAG, "createInputStream: cannot create cipher", e);
                    throw;
                }
            }
            return new SettingDataCipherInputStream(inputStream, cipher);
        }
        /// <summary>
        /// Output stream that returns its cipher to the pool chosen by _encode after the base
        /// stream has closed.
        /// </summary>
        private class SettingDataCipherOutputStream : CipherOutputStream
        {
            private Cipher _cipher;
            private bool _encode;

            public SettingDataCipherOutputStream(System.IO.Stream outputStream, Cipher cipher, bool encode) : base(outputStream, cipher)
            {
                _cipher = cipher;
                _encode = encode;
            }

            public override void Close()
            {
                // base.Close runs first, so the final block is written and the cipher reset before
                // another stream can take the cipher from the pool.
                base.Close();
                if (_encode)
                {
                    CipherStreamIOFactory.PoolOfCipherForEncode.Offer(_cipher);
                }
                else
                {
                    CipherStreamIOFactory.PoolOfCipherForDecode.Offer(_cipher);
                }
            }
        }

        /// <summary>
        /// Input counterpart; it always returns its cipher to the decrypt pool once the base stream
        /// is closed.
        /// </summary>
        private class SettingDataCipherInputStream : CipherInputStream
        {
            private Cipher _cipher;

            public SettingDataCipherInputStream(System.IO.Stream inStream, Cipher cipher) : base(inStream, cipher)
            {
                _cipher = cipher;
            }

            public override void Close()
            {
                base.Close();
                CipherStreamIOFactory.PoolOfCipherForDecode.Offer(_cipher);
            }
        }
    }
}
