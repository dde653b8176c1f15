/*
 * Acts as the managed side of a native mail engine: native code calls these public methods with
 * raw pointers and lengths, and they read account data, build incoming messages, answer queries
 * about stored messages and report session progress. An incoming message is built in one unmanaged
 * MImapMessage block. NewReceiptMailObject allocates it; each field setter copies the struct out,
 * changes one field and writes it back; RegisterMdbReceiptMail then turns it into a stored message
 * through MImapReceiveMessageCreater and files it into a folder. Data going back to native code is
 * returned as HGlobal buffers, with the length written to an out-pointer, and many of these are
 * recorded in Context or the receipt holder, which are disposed with this object. A DBCacheOption
 * can memoize per-msgId lookups, and NotifySessionInfo turns native session states and error codes
 * into IProtocolNotification calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.Data;
using DRARINIX.Provisioning;
using DRARINIX.Utility;
using BelriVo.Core.Error;
using static BelriVo.Core.Protocol.MImapFileOperation;
using static BelriVo.Core.Common.Utility.TaskUtil;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Utility;
using BelriVo.Core.Common.DataStore;
using Plugin.NetStandardStorage;
using Plugin.NetStandardStorage.Abstractions.Types;
using Unity;

namespace BelriVo.Core.Protocol {
  /// <summary>
  /// Holds one account, a CommonDataStore and the unmanaged buffers shared with native code.
  /// Dispose must run on the managed path, because the finalizer path releases nothing and does not
  /// flush a pending uid.
  /// </summary>
  public class MImap : IDisposable {

    // ====================================================================================================
    //
    // Static members
    //
    // ====================================================================================================

    /// <summary>
    /// Date of UNIX epoch
    /// </summary>
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// JNI_ERROR
    /// </summary>
    private const long UID_NOT_REGISTERED = -1;

    /// <summary>
    /// Return codes of the two attachment media-type queries. The error value (-1) is used for an
    /// out-of-range index or an unresolvable device path, while unknown (0) covers any MIME type
    /// that is neither video nor audio.
    /// </summary>
    private static readonly int JNI_MEDIATYPE_ERROR = -1;
    private static readonly int JNI_MEDIATYPE_UNKNOWN = 0;
    private static readonly int JNI_MEDIATYPE_VIDEO = 1;
    private static readonly int JNI_MEDIATYPE_AUDIO = 2;

    // MImap
    public enum DBCacheOption {
      /// <summary>
      /// With None every query goes to DataStore. UseCacheForSendMsg memoizes existence, body
      /// pointer and attachment count per msgId. UseCacheForBackup does the same and also caches
      /// IMessage objects in GetMessage.
      /// </summary>
      None,
      UseCacheForSendMsg,
      UseCacheForBackup
    }

    /// <summary>
    /// Only read by GetCancelEvent. The internal constructor never assigns it, so it keeps the
    /// default token, which never reports cancellation.
    /// </summary>
    private CancellationToken _token;

    /// <summary>
    /// Created lazily by the MImapNetwork property and set back to null on Dispose.
    /// </summary>
    private MImapNetwork? _mimapNetwork;
    /// <summary>
    /// Fixed at construction. The internal constructor leaves it at None, so that instance never
    /// caches.
    /// </summary>
    private readonly DBCacheOption _dbCacheOption;

    // ====================================================================================================
    //
    // Instance members
    //
    // ====================================================================================================

    internal IAccount Account { get; }

    /// <summary>
    /// Every message, folder, attachment and settings read or write in this class goes through this
    /// store.
    /// </summary>
    private CommonDataStore DataStore { get; }

    /// <summary>
    /// C++ Native interface 
    /// </summary>    
    public const int MDB_AREA_OB = 1;

    /// <summary>
    /// The area codes are distinct bits (1, 2, 4). GetMdbMailArea maps message kinds onto them, and
    /// GetMdbBoxCount reports a capacity for each.
    /// </summary>
    public const int MDB_AREA_IB = 2;

    public const int MDB_AREA_RB = 4;

    private const string TAG = "MImap";

    /// <summary>
    /// GetMdbImCurrentCapacityStatus only ever returns the ENOUGH value, so native code never sees
    /// the FULL status from this class.
    /// </summary>
    public const int MDB_IM_CURRENT_CAPACITY_STATUS_ENOUGH = 0;
    public const int MDB_IM_CURRENT_CAPACITY_STATUS_FULL = 1;

    /// <summary>
    /// OB and IB both report ushort.MaxValue (65535). RB and any value that is not a known area
    /// report 0.
    /// </summary>
    public int GetMdbBoxCount(int area)
    {
        int result = 0;
        if (area == MDB_AREA_OB || area == MDB_AREA_IB)
        {
            result = ushort.MaxValue;
        }
        else if (area == MDB_AREA_RB)
        {
            result = 0;
        }
        return result;
    }



    public int GetMdbImCurrentCapacityStatus()
    {
        return MDB_IM_CURRENT_CAPACITY_STATUS_ENOUGH;
    }

    /// <summary>
    /// Action callback when receiving unfeched uid
    /// </summary>
    private Action<long, bool>? OnStoredUnfechedUid { get; set; }

    /// <summary>
    /// Allocates length bytes of unmanaged memory for native code to fill. The size is length times
    /// the one-byte size of byte, so length 0 yields a zero-size block.
    /// </summary>
    public IntPtr GetNewByteArray(int length)
    {
      IntPtr ptr = Marshal.AllocHGlobal((Marshal.SizeOf(typeof(byte)) * length));

      // Release Context.ByteArrayList memory when Dispose MImap
      Context.ByteArrayList.Add(ptr);

      return ptr;
    }

    /// <summary>
    /// Polled by native code so it can stop a running session. NotifySessionInfo also checks it to
    /// tell an interrupted session from a failed one.
    /// </summary>
    public bool GetCancelEvent()
    {
      return _token.IsCancellationRequested;
    }

    /// <summary>
    /// Hands out the pending uid once and resets it under UidLock. After RegisterSignalUid(42), the
    /// first call returns 42 and the next returns -1. Only positive values are handed out, so a
    /// stored 0 is neither returned nor cleared.
    /// </summary>
    public long GetRegisteredUidEvent()
    {
      lock (UidLock) {
        if (RegisterUid > 0) {
          long registered = RegisterUid;
          RegisterUid = UID_NOT_REGISTERED;
          return registered;
        }
        return UID_NOT_REGISTERED;
      }
    }

    /// <summary>
    /// -1 means no uid is pending. RegisterSignalUid, GetRegisteredUidEvent and Dispose read and
    /// write it only while holding UidLock.
    /// </summary>
    private long _registerUid = UID_NOT_REGISTERED;
    private long RegisterUid {
      get
      {
        return _registerUid;
      }
      set
      {
        _registerUid = value;
      }
    }

    /// <summary>
    /// Guards RegisterUid and OnStoredUnfechedUid together, so a uid and the callback registered
    /// with it are always seen as a pair.
    /// </summary>
    private readonly object UidLock = new object();

    /// <summary>
    /// Register the unfeched uid and action resigtered
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="onStoredAction">Action to call when registered</param>
    public void RegisterSignalUid(long uid, Action<long, bool>? onStoredAction = null) {
      // Keeps the lowest pending uid. Registering 50 and then 30 leaves 30, and registering 30 and
      // then 50 also leaves 30. The callback is replaced on every call even when the uid is not
      // kept, so passing null clears any earlier callback.
      lock (UidLock) {
        if (RegisterUid == UID_NOT_REGISTERED || uid < RegisterUid) {
          RegisterUid = uid;
        }
        OnStoredUnfechedUid = onStoredAction;
      }
    }
    /// <summary>
    /// Register the unfeched uid and call action
    /// </summary>
    /// <param name="uid"></param>
    private bool StoreAndNotifyUnfechedUid(long uid) {
      // The store write and the callback read happen under the lock, but the callback is invoked
      // after the lock is released, so it runs without blocking other uid calls. When reached from
      // Dispose the caller already holds UidLock, which is re-entrant, so in that path the
      // callback runs inside the lock.
      bool result;
      Action<long, bool>? callback;
      lock (UidLock) {
        result = new MImapStore().RegisterUnfetchedUid(Account, uid);
        callback = OnStoredUnfechedUid;
      }

      callback?.Invoke(uid, result);

      return result;
    }

    /// <summary>
    /// Tracks the pointers handed to native code for the current receipt object and for query
    /// results. NewReceiptMailObject replaces it, and Dispose leaves it null.
    /// </summary>
    private MImapMessageHolder _receiptMessageHolder {get; set;} = new MImapMessageHolder();

    private bool _disposed {get; set;}

    /// <summary>
    /// The network object is built on first access with the UseSsl value at that moment, so later
    /// account changes do not affect an existing instance. After Dispose the field is null again,
    /// so the next access builds a new network object.
    /// </summary>
    public MImapNetwork MImapNetwork
    {
      get
      {
        if (_mimapNetwork == null) {
          _mimapNetwork = new MImapNetwork(UseSsl);
        }
        return _mimapNetwork;
      }
    }

    /// <summary>
    /// Owns the unmanaged buffers returned by GetPassword, GetMyAddress, MakeMD5Digest,
    /// GetMdbUnfetchedUid and GetNewByteArray. It is disposed together with this object.
    /// </summary>
    internal MImapContext Context { get; } = new MImapContext();

    public virtual void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose method
    /// </summary>
    /// <param name="disposing">Flag for releasing unmanaged resources sufficiency.</param>
    protected virtual void Dispose(bool disposing) {
      // A second Dispose, including the finalizer running after an explicit Dispose, returns here
      // without doing anything.
      if (_disposed) {
        return;
      }

      _disposed = true;

      // Only an explicit Dispose releases anything. The finalizer passes false, so it releases no
      // buffers and does not save a pending uid.
      if (disposing) {
        // A uid still pending at disposal is saved as unfetched, and the current callback is told
        // about it, so that uid is not lost when the object goes away.
        lock (UidLock) {
          if (RegisterUid != UID_NOT_REGISTERED) {
            StoreAndNotifyUnfechedUid(RegisterUid);
          }
        }
        // The callback is cleared only after the flush above, so it still receives that final
        // notification.
        MImapFileOperation?.Dispose();
        Context.Dispose();
        OnStoredUnfechedUid = null;
        _receiptMessageHolder?.Dispose();
        _receiptMessageHolder = null;
        _mimapNetwork?.Dispose();
        _mimapNetwork = null;
      }
    }

    // Use C# destructor syntax for finalization code.
    ~MImap() {
      Dispose(false);
    }



    /// <summary>
    /// Get currently being fetched uid.
    /// </summary>
    /// <param name="account">account-id</param>
    /// <returns>uid</returns>
    public long GetMdbFetchingUid(int account) {
      // The account argument is not passed on, because the store call takes no account. The same
      // holds for the other Mdb uid getters and setters that receive an int account.
      return new MImapStore().GetFetchingUid();
    }

    /// <summary>
    /// Get latest uid.
    /// </summary>
    /// <param name="account">account-id</param>
    /// <returns>uid</returns>
    public long GetMdbLatestUid(int account) {
      return new MImapStore().GetLatestUid();
    }

    /// <summary>
    /// Get unfeched uid List.
    /// </summary>
    /// <param name="account">account-id</param>
    /// <param name="outUidArrayNum">Returning uid array count</param>
    /// <returns>uid pointer</returns>
    public IntPtr GetMdbUnfetchedUid(int account, IntPtr outUidArrayNum) {
      // Reports at most one uid. When the store has none (-1), the method returns IntPtr.Zero and
      // does not write the count. Otherwise it writes a count of 1 and returns a new four-byte
      // buffer holding the uid as a 32-bit int. That buffer replaces Context.UnfetchedUid.
      long uid = new MImapStore().GetUnfetchedUid();
      if (uid == -1) {
        return IntPtr.Zero;
      }
      Marshal.Copy(new[] { 1 }, 0, outUidArrayNum, 1);

      Context.UnfetchedUid = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
      Marshal.Copy(new[] { (int)uid }, 0, Context.UnfetchedUid, 1);
      return Context.UnfetchedUid;
    }

    /// <summary>
    /// Register the currently being fetched uid.
    /// </summary>
    /// <param name="account">account-id</param>
    /// <param name="uid"></param>
    /// <returns>True if succeeded</returns>
    public bool RegisterMdbFetchingUid(int account, long uid) {
      return new MImapStore().RegisterFetchingUid(uid);
    }

    /// <summary>
    /// Set unfeched uid
    /// </summary>
    /// <param name="account">account-id</param>
    /// <param name="uid"></param>
    /// <returns></returns>
    public bool RegisterMdbUnfetchedUid(int account, long uid) {
      // Goes through StoreAndNotifyUnfechedUid rather than calling the store directly, so the
      // callback registered with RegisterSignalUid also hears about uids that native code saves
      // itself.
      return StoreAndNotifyUnfechedUid(uid);
    }

    public bool GetMdbIsExistingUid(int account, long uid) {
      // Checks against the instance Account, not the int argument.
      return new MImapStore().GetIsExistingUid(Account, uid);
    }

    /// <summary>
    /// Set actual server rest status.
    /// </summary>
    /// <param name="account">account-id</param>
    /// <param name="hasRest"></param>
    public void SetMdbRestMainOnRealServer(int account, bool hasRest) {
      new MImapStore().SetRestMainOnRealServer(hasRest);
    }

    /// <summary>
    /// Returns the receive password encoded as Shift_JIS bytes, and writes the byte count, not the
    /// character count, to outPasswordLen. When there is no account, the account is not MIMAP, or
    /// the password is null, it writes 0 and returns IntPtr.Zero. The buffer is kept in
    /// Context.Password.
    /// </summary>
    public IntPtr GetPassword(IntPtr outPasswordLen) {
      if (Account == null || Account.ProtocolType != ProtocolType.MIMAP) {
        Marshal.WriteInt32(outPasswordLen, 0);
        return IntPtr.Zero;
      }

      string? s = Account.ReceivePassword;
      if (s != null)
      {
          byte[] bytes = Encoding.GetEncoding("Shift_JIS").GetBytes(s);
          Context.Password = Marshal.AllocHGlobal((Marshal.SystemDefaultCharSize * (bytes.Length + 1)));
          Marshal.Copy(bytes, 0, Context.Password, bytes.Length);
          Marshal.WriteInt32(outPasswordLen, bytes.Length);
          return Context.Password;
      }

      Marshal.WriteInt32(outPasswordLen, 0);
      return IntPtr.Zero;
    }

    /// <summary>
    /// Same pattern as GetPassword, but the address is encoded as UTF-8 and the length is written
    /// with Marshal.Copy of a one-element int array. The buffer is kept in Context.MyAddress.
    /// </summary>
    public IntPtr GetMyAddress(IntPtr outAddressLen) {
      if (Account == null || Account.ProtocolType != ProtocolType.MIMAP) {
        Marshal.Copy(new int[] { 0 }, 0, outAddressLen, 1);
        return IntPtr.Zero;
      }

      string? s = Account.MailAddress;
      if (s != null)
      {
          byte[] bytes = Encoding.UTF8.GetBytes(s);
          Context.MyAddress = Marshal.AllocHGlobal((Marshal.SystemDefaultCharSize * (bytes.Length + 1)));
          Marshal.Copy(bytes, 0, Context.MyAddress, bytes.Length);
          Marshal.Copy(new[] { bytes.Length }, 0, outAddressLen, 1);
          return Context.MyAddress;
      }

      Marshal.Copy(new int[] { 0 }, 0, outAddressLen, 1);
      return IntPtr.Zero;
    }

    /// <summary>
    /// Any ReceiveSecurity other than None enables SSL. A missing account disables it.
    /// </summary>
    public bool UseSsl
    {
      get {
        if (Account == null || Account.ReceiveSecurity == AccountSecureSocketOptions.None) {
          return false;
        }
        else {
          return true;
        }
      }
    }

    /// <summary>
    /// These are the MDB_CHARSEET defined in mail-db.h
    /// </summary>
    public enum MDB_CHARSET
    {
      /// <summary>
      /// The numeric values travel to and from native code as plain ints through casts, so each
      /// member must keep its number.
      /// </summary>
      UNKNOWN = 0,
      USASCII = 1,
      ISO2022JP = 2,
      SHIFTJIS = 3,
      GB2123 = 4,
      HZGB2312 = 5,
      ISO8859_1 = 6,
      UTF8 = 7,
      EUCJP = 8
    }

    /// <summary>
    /// Translate the charset
    /// </summary>
    /// <param name="charset"></param>
    /// <returns></returns>
    internal static MDB_CHARSET ConvertCharsetToMdbCharset(Charset charset) {
      // Only five Charset values have a native counterpart. Everything else becomes UNKNOWN, so
      // GB2123, HZGB2312 and ISO8859_1 are never produced here.
      switch (charset) {
      case Charset.ISO_2022_JP:
        return MDB_CHARSET.ISO2022JP;
      case Charset.UTF_8:
        return MDB_CHARSET.UTF8;
      case Charset.EUC_JP:
        return MDB_CHARSET.EUCJP;
      case Charset.SHIFT_JIS:
        return MDB_CHARSET.SHIFTJIS;
      case Charset.US_ASCII:
        return MDB_CHARSET.USASCII;
      case Charset.UNKNOWN:
      default:
        return MDB_CHARSET.UNKNOWN;
      }
    }

    /// <summary>
    /// Translate the charset
    /// </summary>
    /// <param name="charset"></param>
    /// <returns></returns>
    internal static Charset ConvertMdbCharsetToCharset(MDB_CHARSET charset) {
      // GB2123, HZGB2312 and ISO8859_1 collapse to Charset.UNKNOWN, so a value that goes through
      // both converters comes back as UNKNOWN for those three.
      switch (charset) {
      case MDB_CHARSET.ISO2022JP:
        return Charset.ISO_2022_JP;
      case MDB_CHARSET.UTF8:
        return Charset.UTF_8;
      case MDB_CHARSET.EUCJP:
        return Charset.EUC_JP;
      case MDB_CHARSET.SHIFTJIS:
        return Charset.SHIFT_JIS;
      case MDB_CHARSET.USASCII:
        return Charset.US_ASCII;
      case MDB_CHARSET.UNKNOWN:
      case MDB_CHARSET.GB2123:
      case MDB_CHARSET.HZGB2312:
      case MDB_CHARSET.ISO8859_1:
      default:
        return Charset.UNKNOWN;
      }
    }

    /// <summary>
    /// Translate the charset
    /// </summary>
    /// <param name="charset"></param>
    /// <returns></returns>
    public static Encoding ConvertMdbCharsetToEncoding(MDB_CHARSET charset) {
      // UNKNOWN, the three charsets without an Encoding mapping, and any out-of-range int cast to
      // the enum all fall back to shift_jis. Callers therefore always receive an Encoding, never
      // null.
      switch (charset) {
      case MDB_CHARSET.ISO2022JP:
        return Encoding.GetEncoding("iso-2022-jp");
      case MDB_CHARSET.UTF8:
        return Encoding.UTF8;
      case MDB_CHARSET.EUCJP:
        return Encoding.GetEncoding("euc-jp");
      case MDB_CHARSET.SHIFTJIS:
        return Encoding.GetEncoding("shift_jis");
      case MDB_CHARSET.USASCII:
        return Encoding.GetEncoding("us-ascii");
      default:
        return Encoding.GetEncoding("shift_jis");
      }
    }

    /// <summary>
    /// Translate the encoding
    /// </summary>
    /// <param name="charset"></param>
    /// <returns></returns>
    public static Encoding ConvertCharsetToEncoding(Charset charset) {
      // Composes the two converters. For example, Charset.UNKNOWN becomes MDB_CHARSET.UNKNOWN and
      // then the shift_jis fallback.
      return ConvertMdbCharsetToEncoding(ConvertCharsetToMdbCharset(charset));
    }

    /// <summary>
    /// Check the encoding. This function may not work in some cases.
    /// </summary>
    /// <param name="srcBytes">Source text</param>
    /// <param name="encoding">Encoding you want to check whether</param>
    /// <returns></returns>
    public static bool IsCorrectEncodingForBytes(byte[] srcBytes, Encoding encoding) {
      // Tests an encoding by round trip: decode the bytes, encode the text again and compare.
      // Bytes that are not valid in the encoding usually decode to replacement characters that
      // encode differently, so the comparison fails. An empty array passes, and a null argument
      // returns false.
      if (srcBytes == null || encoding == null) {
        return false;
      }
      string decoded = encoding.GetString(srcBytes, 0, srcBytes.Length);
      byte[] encodedBytes = encoding.GetBytes(decoded);
      return srcBytes.SequenceEqual(encodedBytes);
    }

    /// <summary>
    /// 文字列の文字コード変換
    /// </summary>
    /// <param name="srcCharset"></param>
    /// <param name="dstCharset"></param>
    /// <param name="inoutStr">Source text</param>
    /// <param name="strLen">Source text length</param>
    /// <param name="outDstArrayLen">Output destination text length</param>
    /// <returns>Output destination text</returns>
    public IntPtr ConvertStringCharset(int srcCharset, int dstCharset, IntPtr inoutStr, int strLen, IntPtr outDstArrayLen) {
      // Both charset ints are cast to MDB_CHARSET, so an unknown number is decoded or encoded as
      // shift_jis. The input buffer is only read. The result is a new buffer with a trailing zero,
      // and the length written to outDstArrayLen does not count that zero. The pointer is not
      // recorded in Context or the holder, and ReleaseMemory frees such buffers.
      Encoding srcEncoding = ConvertMdbCharsetToEncoding((MDB_CHARSET)srcCharset);
      Encoding dstEncoding = ConvertMdbCharsetToEncoding((MDB_CHARSET)dstCharset);

      byte[] byteString = new byte[strLen];
      Marshal.Copy(inoutStr, byteString, 0, strLen);

      byte[] convertedBytes;
      // Only the Shift_JIS to UTF-8 pair goes through CharsetConvertor. Every other pair,
      // including a pair that is the same on both sides, uses Encoding.Convert.
      if(srcCharset == (int)MDB_CHARSET.SHIFTJIS && dstCharset == (int)MDB_CHARSET.UTF8) {
        //Shift-JISをUTF-8に変換する時は特殊文字を考慮する
        string convertedString = CharsetConvertor.ConvertToUTF8FromSJIS(byteString, CharsetConvertor.CharSet.UTF8);
        convertedBytes = Encoding.UTF8.GetBytes(convertedString);
      }
      else {
        convertedBytes = Encoding.Convert(srcEncoding, dstEncoding, byteString);
      }

      int convertedBytesLen = convertedBytes.Length;
      IntPtr outconverted = ConvertFromBytes(convertedBytes, convertedBytesLen);

      Marshal.WriteInt32(outDstArrayLen, convertedBytesLen);

      return outconverted;
    }

    /// <summary>
    /// Transfer-encoding numbers shared with native code. Attachment and body encodings are stored
    /// and returned as these raw ints.
    /// </summary>
    internal enum MDB_TRANSFER_ENCODING {
      ENCODING_UNKNOWN = 0,
      ENCODING_BINARY = 1,
      ENCODING_7BIT = 2,
      ENCODING_8BIT = 3,
      ENCODING_QUOTEDPRINTABLE = 4,
      ENCODING_BASE64 = 5,
      ENCODING_UUENCODE = 6,
      ENCODING_BINHEX = 7,
    }

    /// <summary>
    /// The numbers run from 0 to 7. MediaTypeUtil rejects anything outside that range, and
    /// GetMediaType turns each value into its MIME prefix.
    /// </summary>
    public enum MediaType {
      MDB_MEDIA_TYPE_UNKNOWN = 0,
      MDB_MEDIA_TYPE_TEXT = 1,
      MDB_MEDIA_TYPE_IMAGE = 2,
      MDB_MEDIA_TYPE_AUDIO = 3,
      MDB_MEDIA_TYPE_VIDEO = 4,
      MDB_MEDIA_TYPE_APPLICATION = 5,
      MDB_MEDIA_TYPE_MULTIPART = 6,
      MDB_MEDIA_TYPE_MESSAGE = 7,
    }

    /// <summary>
    /// Members after UNKNOWN take their numbers from their position, because native code sends
    /// subtypes as ints. Inserting a member in the middle would shift every later number. HWP is
    /// the upper bound checked by MediaSubTypeUtil, so a member added after it also needs that
    /// bound moved.
    /// </summary>
    public enum MediaSubType {
      MDB_MEDIA_SUBTYPE_UNKNOWN = 0,
      MDB_MEDIA_SUBTYPE_PLAIN,
      MDB_MEDIA_SUBTYPE_JPEG,
      MDB_MEDIA_SUBTYPE_MPEG,
      MDB_MEDIA_SUBTYPE_OCTETSTREAM,
      MDB_MEDIA_SUBTYPE_POSTSCRIPT,
      MDB_MEDIA_SUBTYPE_MIXED,
      MDB_MEDIA_SUBTYPE_ALTERNATIVE,
      MDB_MEDIA_SUBTYPE_DIGEST,
      MDB_MEDIA_SUBTYPE_PARALLEL,
      MDB_MEDIA_SUBTYPE_RFC822,
      MDB_MEDIA_SUBTYPE_RELATED,
      MDB_MEDIA_SUBTYPE_HTML,
      MDB_MEDIA_SUBTYPE_PNG,
      MDB_MEDIA_SUBTYPE_GIF,
      MDB_MEDIA_SUBTYPE_3GPP,
      MDB_MEDIA_SUBTYPE_3GPP2,
      MDB_MEDIA_SUBTYPE_X_PMD,
      MDB_MEDIA_SUBTYPE_X_SMAF,
      MDB_MEDIA_SUBTYPE_X_VCARD,
      MDB_MEDIA_SUBTYPE_X_VCALENDER,
      MDB_MEDIA_SUBTYPE_X_MPEG,
      MDB_MEDIA_SUBTYPE_X_PMAILDX,
      MDB_MEDIA_SUBTYPE_MACBINHEX40,
      MDB_MEDIA_SUBTYPE_X_SWF,
      MDB_MEDIA_SUBTYPE_HVS,
      MDB_MEDIA_SUBTYPE_CALENDAR,
      MDB_MEDIA_SUBTYPE_X_KPL,
      MDB_MEDIA_SUBTYPE_X_KCF,
      MDB_MEDIA_SUBTYPE_X_BMP,
      MDB_MEDIA_SUBTYPE_AAC,
      MDB_MEDIA_SUBTYPE_IMELODY,
      MDB_MEDIA_SUBTYPE_MP4,
      MDB_MEDIA_SUBTYPE_MIDI,
      MDB_MEDIA_SUBTYPE_MOBILE_XMF,
      MDB_MEDIA_SUBTYPE_OGG,
      MDB_MEDIA_SUBTYPE_MPEG_TTS,
      MDB_MEDIA_SUBTYPE_WAV,
      MDB_MEDIA_SUBTYPE_X_WEBM,
      MDB_MEDIA_SUBTYPE_X_XMF,
      MDB_MEDIA_SUBTYPE_DOC,
      MDB_MEDIA_SUBTYPE_DOCX,
      MDB_MEDIA_SUBTYPE_PDF,
      MDB_MEDIA_SUBTYPE_PPT,
      MDB_MEDIA_SUBTYPE_PPTX,
      MDB_MEDIA_SUBTYPE_XLS,
      MDB_MEDIA_SUBTYPE_XLSX,
      MDB_MEDIA_SUBTYPE_AMR,
      MDB_MEDIA_SUBTYPE_AMR_WB,
      MDB_MEDIA_SUBTYPE_SP_MIDI,
      MDB_MEDIA_SUBTYPE_PJPEG,
      MDB_MEDIA_SUBTYPE_WBMP,
      MDB_MEDIA_SUBTYPE_MPO,
      MDB_MEDIA_SUBTYPE_TIFF,
      MDB_MEDIA_SUBTYPE_X_MS_WMV,
      MDB_MEDIA_SUBTYPE_CSV,
      MDB_MEDIA_SUBTYPE_X_TAR,
      MDB_MEDIA_SUBTYPE_X_VMESSAGE,
      MDB_MEDIA_SUBTYPE_X_VNOTE,
      MDB_MEDIA_SUBTYPE_QCP,
      MDB_MEDIA_SUBTYPE_X_MPEGURL,
      MDB_MEDIA_SUBTYPE_X_SCPLS,
      MDB_MEDIA_SUBTYPE_WPL,
      MDB_MEDIA_SUBTYPE_X_VBOOKMARK,
      MDB_MEDIA_SUBTYPE_DOCM,
      MDB_MEDIA_SUBTYPE_PPTM,
      MDB_MEDIA_SUBTYPE_XLSM,
      MDB_MEDIA_SUBTYPE_XLSB,
      MDB_MEDIA_SUBTYPE_FLAC,
      MDB_MEDIA_SUBTYPE_BMP,
      MDB_MEDIA_SUBTYPE_WEBP,
      MDB_MEDIA_SUBTYPE_MKV,
      MDB_MEDIA_SUBTYPE_M4V,
      MDB_MEDIA_SUBTYPE_URL,
      MDB_MEDIA_SUBTYPE_XML,
      MDB_MEDIA_SUBTYPE_POTX,
      MDB_MEDIA_SUBTYPE_PPSX,
      MDB_MEDIA_SUBTYPE_DOTX,
      MDB_MEDIA_SUBTYPE_XLTX,
      MDB_MEDIA_SUBTYPE_RTF,
      MDB_MEDIA_SUBTYPE_HWP,
    }

    /// <summary>
    /// Range-checks native media type numbers. CreateAttachmentOne calls ToMediaType, so an
    /// attachment whose type is outside 0 to 7 throws ArgumentException and stops the whole message
    /// from being built.
    /// </summary>
    internal static class MediaTypeUtil {
      internal static MediaType ToMediaType(int value) {
        if (value < (int)MediaType.MDB_MEDIA_TYPE_UNKNOWN || (int)MediaType.MDB_MEDIA_TYPE_MESSAGE < value) {
          throw new System.ArgumentException();
        }
        return (MediaType)value;
      }

      internal static int FromMediaType(MediaType value) {
        int i = (int)value;
        if (i < (int)MediaType.MDB_MEDIA_TYPE_UNKNOWN || (int)MediaType.MDB_MEDIA_TYPE_MESSAGE < i) {
          throw new System.ArgumentException();
        }
        return i;
      }
    }

    /// <summary>
    /// Same range check for subtypes, from 0 up to and including HWP.
    /// </summary>
    internal static class MediaSubTypeUtil {
      internal static MediaSubType ToMediaSubType(int value) {
        if (value < (int)MediaSubType.MDB_MEDIA_SUBTYPE_UNKNOWN || (int)MediaSubType.MDB_MEDIA_SUBTYPE_HWP < value) {
          throw new ArgumentException();
        }
        return (MediaSubType)value;
      }

      internal static int FromMediaSubType(MediaSubType value) {
        int i = (int)value;
        if (i < (int)MediaSubType.MDB_MEDIA_SUBTYPE_UNKNOWN || (int)MediaSubType.MDB_MEDIA_SUBTYPE_HWP < i) {
          throw new ArgumentException();
        }
        return i;
      }
    }
    // MImapUtil
    private const string LOG_TAG = "MImapUtil";

    /// <summary>
    /// ManageMail's ContentType enumaration
    /// </summary>
    private readonly string MIMESUBTYPE_PNG = "png";
    /// <summary>
    /// Subtype strings that ToMimeType appends after the type prefix, taken from the dictionary in
    /// GetMediaType(MediaSubType).
    /// </summary>
    private readonly string MIMESUBTYPE_PJPEG = "pjpeg";
    private readonly string MIMESUBTYPE_JPEG = "jpeg";
    private readonly string MIMESUBTYPE_GIF = "gif";
    private readonly string MIMESUBTYPE_WBMP = "wbmp";
    private readonly string MIMESUBTYPE_VND_WAP_WBMP = "vnd.wap.wbmp";
    private readonly string MIMESUBTYPE_BMP = "bmp";
    private readonly string MIMESUBTYPE_X_BMP = "x-bmp";
    private readonly string MIMESUBTYPE_MPO = "mpo";
    private readonly string MIMESUBTYPE_TIFF = "tiff";
    private readonly string MIMESUBTYPE_WEBP = "webp";
    private readonly string MIMESUBTYPE_MPEG = "mpeg";
    private readonly string MIMESUBTYPE_3GPP2 = "3gpp2";
    private readonly string MIMESUBTYPE_3GPP = "3gpp";
    private readonly string MIMESUBTYPE_MP4 = "mp4";
    private readonly string MIMESUBTYPE_MPG4 = "mpg4";
    private readonly string MIMESUBTYPE_MPEG4 = "mpeg4";
    private readonly string MIMESUBTYPE_MPEG_TTS = "vnd.dlna.mpeg-tts";
    private readonly string MIMESUBTYPE_TS = "mp2t";
    private readonly string MIMESUBTYPE_WEBM = "webm";
    private readonly string MIMESUBTYPE_WMV = "x-ms-wmv";
    private readonly string MIMESUBTYPE_MATROSKA = "x-matroska";
    private readonly string MIMESUBTYPE_M4V = "x-m4v";
    private readonly string MIMESUBTYPE_AAC = "aac";
    private readonly string MIMESUBTYPE_IMY = "imelody";
    private readonly string MIMESUBTYPE_MP3 = "mp3";
    private readonly string MIMESUBTYPE_MXMF = "mobile-xmf";
    private readonly string MIMESUBTYPE_XMF = "x-xmf";
    private readonly string MIMESUBTYPE_OGG = "ogg";
    private readonly string MIMESUTTYPE_SP_MIDI = "sp-midi";
    private readonly string MIMESUBTYPE_MID = "mid";
    private readonly string MIMESUBTYPE_MIDI = "midi";
    private readonly string MIMESUBTYPE_WAV = "wav";
    private readonly string MIMESUBTYPE_X_WAV = "x-wav";
    private readonly string MIMESUBTYPE_AWB = "amr-wb";
    private readonly string MIMESUBTYPE_AMR = "amr";
    private readonly string MIMESUBTYPE_M3U = "x-mpegurl";
    private readonly string MIMESUBTYPE_PLS = "x-scpls";
    private readonly string MIMESUBTYPE_FLAC = "flac";
    private readonly string MIMESUBTYPE_PLAIN = "plain";
    private readonly string MIMESUBTYPE_HTML = "html";
    private readonly string MIMESUBTYPE_VCF = "vcard";
    private readonly string MIMESUBTYPE_X_VCF = "x-vcard";
    private readonly string MIMESUBTYPE_VCS = "x-vcalendar";
    private readonly string MIMESUBTYPE_VMG = "x-vmessage";
    private readonly string MIMESUBTYPE_VNT = "x-vnote";
    private readonly string MIMESUBTYPE_ICS = "calendar";
    private readonly string MIMESUBTYPE_CSV = "csv";
    private readonly string MIMESUBTYPE_C_S_V = "comma-separated-values";
    private readonly string MIMESUBTYPE_VBM = "x-vbookmark";
    private readonly string MIMESUBTYPE_URL = "x-url";
    private readonly string MIMESUBTYPE_X_SMAF = "x-smaf";
    private readonly string MIMESUBTYPE_QCP = "vnd.qcelp";
    private readonly string MIMESUBTYPE_X_SWF = "x-shockwave-flash";
    private readonly string MIMESUBTYPE_HVS = "vnd.yamaha.hv-script";
    private readonly string MIMESUBTYPE_PDF = "pdf";
    private readonly string MIMESUBTYPE_DOC = "msword";
    private readonly string MIMESUBTYPE_DOCX = "vnd.openxmlformats-officedocument.wordprocessingml.document";
    private readonly string MIMESUBTYPE_OOXML = "vnd.openxmlformats";
    private readonly string MIMESUBTYPE_DOCM = "vnd.ms-word.document.macroenabled.12";
    private readonly string MIMESUBTYPE_PPT = "vnd.ms-powerpoint";
    private readonly string MIMESUBTYPE_PPTX = "vnd.openxmlformats-officedocument.presentationml.presentation";
    private readonly string MIMESUBTYPE_PPTM = "vnd.ms-powerpoint.presentation.macroenabled.12";
    private readonly string MIMESUBTYPE_XLS = "vnd.ms-excel";
    private readonly string MIMESUBTYPE_XLSX = "vnd.openxmlformats-officedocument.spreadsheetml.sheet";
    private readonly string MIMESUBTYPE_XLSM = "vnd.ms-excel.sheet.macroenabled.12";
    private readonly string MIMESUBTYPE_XLSB = "vnd.ms-excel.sheet.binary.macroenabled.12";
    private readonly string MIMESUBTYPE_KPL = "x-drarinix-playlist";
    private readonly string MIMESUBTYPE_KCF = "x-drarinix-kcf";
    private readonly string MIMESUBTYPE_TAR = "x-tar";
    private readonly string MIMESUBTYPE_WPL = "vnd.ms-wpl";
    private readonly string MIMESUBTYPE_X_MPEG = "x-mpeg";
    private readonly string MIMESUBTYPE_XML = "xml";
    private readonly string MIMESUBTYPE_POTX = "vnd.openxmlformats-officedocument.presentationml.template";
    private readonly string MIMESUBTYPE_PPSX = "vnd.openxmlformats-officedocument.presentationml.slideshow";
    private readonly string MIMESUBTYPE_DOTX = "vnd.openxmlformats-officedocument.wordprocessingml.template";
    private readonly string MIMESUBTYPE_XLTX = "vnd.openxmlformats-officedocument.spreadsheetml.template";
    private readonly string MIMESUBTYPE_RTF = "rtf";
    private readonly string MIMESUBTYPE_HWP = "x-hwp";
    private readonly string MIMESUBTYPE_EML = "rfc822";

    /// <summary>
    /// Get the ManageMail's media type by MImap's media type
    /// </summary>
    /// <param name="type">MImap's medita type</param>
    /// <returns>ManageMail's media type</returns>
    internal string GetMediaType(MImap.MediaType type) {
      // Returns the prefix part of a MIME type, with the slash included. UNKNOWN and any undefined
      // value both give "application/".
      switch (type) {
      case MImap.MediaType.MDB_MEDIA_TYPE_TEXT:
        return "text/";
      case MImap.MediaType.MDB_MEDIA_TYPE_IMAGE:
        return "image/";
      case MImap.MediaType.MDB_MEDIA_TYPE_AUDIO:
        return "audio/";
      case MImap.MediaType.MDB_MEDIA_TYPE_VIDEO:
        return "video/";
      case MImap.MediaType.MDB_MEDIA_TYPE_APPLICATION:
        return "application/";
      case MImap.MediaType.MDB_MEDIA_TYPE_MULTIPART:
        return "multipart/";
      case MImap.MediaType.MDB_MEDIA_TYPE_MESSAGE:
        return "message/";
      case MImap.MediaType.MDB_MEDIA_TYPE_UNKNOWN:
      default:
        return "application/";
      }
    }

    /// <summary>
    /// Get the ManageMail's media sub-type by MImap's media sub-type
    /// </summary>
    /// <param name="type">MImap's medita sub-type</param>
    /// <returns>ManageMail's media sub-type</returns>
    internal string GetMediaType(MImap.MediaSubType type) {
      // The table is rebuilt on every call. Some subtypes have no entry, for example OCTETSTREAM,
      // MIXED, ALTERNATIVE, RELATED and PJPEG, and these return "*". A few entries do not use the
      // string that matches their name: WAV maps to "x-wav", and DOCM maps to
      // "vnd.openxmlformats".
      Dictionary<MImap.MediaSubType, string> dic = new Dictionary<MImap.MediaSubType, string>();
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_PNG, MIMESUBTYPE_PNG);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_JPEG, MIMESUBTYPE_JPEG);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_GIF, MIMESUBTYPE_GIF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_WBMP, MIMESUBTYPE_VND_WAP_WBMP);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_BMP, MIMESUBTYPE_BMP);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_BMP, MIMESUBTYPE_X_BMP);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_MPO, MIMESUBTYPE_MPO);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_TIFF, MIMESUBTYPE_TIFF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_WEBP, MIMESUBTYPE_WEBP);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_MPEG, MIMESUBTYPE_MPEG);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_3GPP2, MIMESUBTYPE_3GPP2);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_3GPP, MIMESUBTYPE_3GPP);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_MP4, MIMESUBTYPE_MP4);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_MPEG_TTS, MIMESUBTYPE_TS);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_WEBM, MIMESUBTYPE_WEBM);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_MS_WMV, MIMESUBTYPE_WMV);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_MKV, MIMESUBTYPE_MATROSKA);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_M4V, MIMESUBTYPE_M4V);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_AAC, MIMESUBTYPE_AAC);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_IMELODY, MIMESUBTYPE_IMY);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_MOBILE_XMF, MIMESUBTYPE_MXMF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_XMF, MIMESUBTYPE_XMF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_OGG, MIMESUBTYPE_OGG);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_SP_MIDI, MIMESUTTYPE_SP_MIDI);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_MIDI, MIMESUBTYPE_MIDI);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_WAV, MIMESUBTYPE_X_WAV);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_AMR_WB, MIMESUBTYPE_AWB);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_AMR, MIMESUBTYPE_AMR);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_MPEGURL, MIMESUBTYPE_M3U);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_SCPLS, MIMESUBTYPE_PLS);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_FLAC, MIMESUBTYPE_FLAC);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_PLAIN, MIMESUBTYPE_PLAIN);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_HTML, MIMESUBTYPE_HTML);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_VCARD, MIMESUBTYPE_VCF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_VCALENDER, MIMESUBTYPE_VCS);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_VMESSAGE, MIMESUBTYPE_VMG);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_VNOTE, MIMESUBTYPE_VNT);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_CALENDAR, MIMESUBTYPE_ICS);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_CSV, MIMESUBTYPE_CSV);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_VBOOKMARK, MIMESUBTYPE_VBM);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_URL, MIMESUBTYPE_URL);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_SMAF, MIMESUBTYPE_X_SMAF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_QCP, MIMESUBTYPE_QCP);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_SWF, MIMESUBTYPE_X_SWF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_HVS, MIMESUBTYPE_HVS);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_PDF, MIMESUBTYPE_PDF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_DOC, MIMESUBTYPE_DOC);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_DOCX, MIMESUBTYPE_DOCX);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_DOCM, MIMESUBTYPE_OOXML);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_PPT, MIMESUBTYPE_PPT);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_PPTX, MIMESUBTYPE_PPTX);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_PPTM, MIMESUBTYPE_PPTM);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_XLS, MIMESUBTYPE_XLS);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_XLSX, MIMESUBTYPE_XLSX);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_XLSM, MIMESUBTYPE_XLSM);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_XLSB, MIMESUBTYPE_XLSB);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_KPL, MIMESUBTYPE_KPL);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_KCF, MIMESUBTYPE_KCF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_TAR, MIMESUBTYPE_TAR);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_WPL, MIMESUBTYPE_WPL);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_X_MPEG, MIMESUBTYPE_X_MPEG);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_XML, MIMESUBTYPE_XML);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_POTX, MIMESUBTYPE_POTX);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_PPSX, MIMESUBTYPE_PPSX);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_DOTX, MIMESUBTYPE_DOTX);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_XLTX, MIMESUBTYPE_XLTX);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_RTF, MIMESUBTYPE_RTF);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_HWP, MIMESUBTYPE_HWP);
      dic.Add(MImap.MediaSubType.MDB_MEDIA_SUBTYPE_RFC822, MIMESUBTYPE_EML);
      if (dic.ContainsKey(type)) {
        return dic[type];
      }

      return "*";
    }

    /// <summary>
    /// Get the ManageMail's mime-type by MImap's type and sub-type
    /// </summary>
    /// <param name="type">MImap's media type</param>
    /// <param name="subType">MImap's media sub-type</param>
    /// <returns>ManageMail's mime-type</returns>
    internal string ToMimeType(MImap.MediaType type, MImap.MediaSubType subType) {
      string mimeType = GetMediaType(type) + GetMediaType(subType);
      if (mimeType == "application/*") {
        mimeType = "application/octet-stream";
      }
      return mimeType;
    }

    /// <summary>
    /// Collects msgIds that native code reported during junk reporting with no error.
    /// NotifySessionResult drains it into the final result. A HashSet keeps an id reported twice
    /// from being counted twice.
    /// </summary>
    private HashSet<long> _successReportJunkMsgIds = new HashSet<long>();
    /// <summary>
    /// Message ids already announced as new in the current session. It is cleared when a session
    /// connects and when it ends, so each session can announce an id once.
    /// </summary>
    private HashSet<long> _notifiedMessageIds = new HashSet<long>();

    /// <summary>
    /// セッションの総対象数
    /// </summary>
    public int TotalCount { get; set; }
    /// <summary>
    /// C++で送ってくるセッションの種類
    /// </summary>
    public const int SESSIONDEF_TYPE_NEWMAILRECEIVE = 0x00;
    public const int SESSIONDEF_TYPE_BODYRECEIVE = 0x01;
    public const int SESSIONDEF_TYPE_CHOICERECEIVE = 0x02;
    public const int SESSIONDEF_TYPE_ATTACHRECEIVE = 0x03;
    public const int SESSIONDEF_TYPE_SEND = 0x04;
    public const int SESSIONDEF_TYPE_JUNKMESSAGEREPORT = 0x05;
    /// <summary>
    /// Count of session types (6), one past the last type value.
    /// </summary>
    public const int SESSIONDEF_TYPES = (SESSIONDEF_TYPE_JUNKMESSAGEREPORT + 1);

    /// <summary>
    /// C++で送ってくる状態
    /// </summary>
    public const int COREMLIB_UTIL_SESSION_COM_STATE_STANDBY = 0;
    public const int COREMLIB_UTIL_SESSION_COM_STATE_CONNECTING = 1;
    public const int COREMLIB_UTIL_SESSION_COM_STATE_CONNECTED = 2;
    public const int COREMLIB_UTIL_SESSION_COM_STATE_RECEIVING_HEADER = 3;
    public const int COREMLIB_UTIL_SESSION_COM_STATE_RECEIVING_BODY = 4;
    public const int COREMLIB_UTIL_SESSION_COM_STATE_RECEIVING_ATTACH = 5;
    public const int COREMLIB_UTIL_SESSION_COM_STATE_SENDING = 6;
    public const int COREMLIB_UTIL_SESSION_COM_STATE_REPORTINGJUNKMSGS = 7;
    public const int COREMLIB_UTIL_SESSION_COM_STATE_END = 8;
    /// <summary>
    /// Count of communication states (9), one past END.
    /// </summary>
    public const int COREMLIB_UTIL_SESSION_COM_STATES = COREMLIB_UTIL_SESSION_COM_STATE_END + 1;

    public const int COM_DIALOG_NOTIFY_SUBTYPE_BASE = 0x00;
    public const int COM_DIALOG_NOTIFY_SUBTYPE_HEADER_RECEIVED = 0x01;
    public const int COM_DIALOG_NOTIFY_SUBTYPE_BODYSTRUCTURE_RECEIVED = 0x02;
    public const int COM_DIALOG_NOTIFY_SUBTYPE_RECEIVE_END = 0x03;
    /// <summary>
    /// Count of dialog subtypes (4). Subtypes are passed only to NotifySessionProgress.
    /// </summary>
    public const int COM_DIALOG_NOTIFY_SUBTYPES = (COM_DIALOG_NOTIFY_SUBTYPE_RECEIVE_END + 1);

    /// <summary>
    /// セッションの依頼が来たらC++にコールバックしてもらう為の関数
    /// C++の、MRunnableService::InitICore()に対応
    /// </summary>
    /// <param name="sessionType">セッションのタイプ</param>
    /// <param name="comState">状態</param>
    /// <param name="subType">サブステータス</param>
    /// <param name="errorCode">エラー種類</param>
    /// <param name="totalCnt">総数</param>
    /// <param name="currentCnt">現在数</param>
    /// <param name="privateCnt">任意の数字</param>
    /// <param name="totalSize">総サイズ</param>
    /// <param name="currentSize">現在サイズ</param>
    /// <param name="msgId">メッセージID</param>
    public async void NotifySessionInfo(int sessionType, int comState, int subType, int errorCode,
        int totalCnt, int currentCnt, int privateCnt, long totalSize, long currentSize, long msgId) {
      // Called by native code for every state change. An unknown session type or error code raises
      // a fatal error. Because the method is async void, that exception cannot be caught by the
      // native caller. States before END go to NotifySessionProgress. END either reports an
      // interruption or converts the error code and reports the session result.
      SessionType? type = ConvertSessionType(sessionType);
      if (type == null) {
        await ThrowFatalProtocolError(ProtocolErrorCodes.errorCode9001CannotConvertSessionType);
        return;
      }
      if (type == SessionType.JunkMessageReport) {
        // A junk-report notification in the REPORTINGJUNKMSGS state with error 0 means msgId was
        // reported successfully. The total is replaced by TotalCount, which managed code sets, for
        // every state of that session type.
        if (errorCode == 0 && comState == COREMLIB_UTIL_SESSION_COM_STATE_REPORTINGJUNKMSGS) {
          SetSuccessReportJunkMsgIds(msgId);
        }
        totalCnt = TotalCount;
      }

      // A new connection starts a new session, so ids announced in an earlier session may be
      // announced again.
      if (comState == COREMLIB_UTIL_SESSION_COM_STATE_CONNECTED) {
        _notifiedMessageIds.Clear();
      }

      // Runs for every state before END is handled, so a message finished at END is announced
      // before the session result goes out.
      NotifyReceivedNewMessage(type.Value, comState, msgId);

      if (comState == COREMLIB_UTIL_SESSION_COM_STATE_END) {
        // An interruption is reported only when cancellation was requested and the native code is
        // classed as an interruption. If only one of the two holds, the code goes through the
        // normal result path.
        if (GetCancelEvent() && MImapNativeErrorCodesConverter.IsInterrupted(errorCode)) {
          ProtocolNotification.OnSessionInterrupt(Account, type.Value, TriggerType.OperationService);
          return;
        }
        ProtocolErrorCodes? result = ConvertProtocolErrorCode(errorCode);
        if (result == null) {
          await ThrowFatalProtocolError(ProtocolErrorCodes.errorCode9002CannotConvertProtocolErrorCode);
          return;
        }
        //Extraction of Handshake error and Certificate error
        if (result == ProtocolErrorCodes.errorCode202SSLConnectFailedTemporary) {
          if (this.MImapNetwork?.ErrorReason == MImapNetwork.ErrorReasons.SslHandshake) {
            result = ProtocolErrorCodes.errorCode401SslConnectFailedHandshake;
          } else if (this.MImapNetwork?.ErrorReason == MImapNetwork.ErrorReasons.SslCertificate) {
            result = ProtocolErrorCodes.errorCode402SslConnectFailedCertificate;
          }
        } else if (result == ProtocolErrorCodes.errorCode204SSLConnectFailed) {
          if (this.MImapNetwork?.ErrorReason == MImapNetwork.ErrorReasons.SslHandshake) {
            result = ProtocolErrorCodes.errorCode403SslConnectFailedHandshake;
          } else if (this.MImapNetwork?.ErrorReason == MImapNetwork.ErrorReasons.SslCertificate) {
            result = ProtocolErrorCodes.errorCode404SslConnectFailedCertificate;
          }
        }
        // errorCode22,62,72のtype:Taskはuri情報の不一致なのでSettingをリロードする
        if (type == SessionType.Task) {
          // For Task sessions, which come from native SEND, these three errors restart
          // provisioning setup through the resolved IMimapSettingService. The session result is
          // still reported afterwards.
          if (result == ProtocolErrorCodes.errorCode22CouldNotOpenFile ||
                result == ProtocolErrorCodes.errorCode72ConnectTimeout ||
                result == ProtocolErrorCodes.errorCode62FailedOperation) {
            IMimapSettingService MimapSettingService = DependencyManager.Instance.Container.Resolve<IMimapSettingService>();
            MimapSettingService.StartProvSetting();
          }
        }
        NotifySessionResult(type.Value, result.Value, totalCnt, currentCnt, privateCnt, totalSize, currentSize, msgId);

        // Cleared after the result, so a notification arriving late for a finished session does
        // not match stale ids.
        _notifiedMessageIds.Clear();
      }
      else {
        NotifySessionProgress(type.Value, comState, subType, totalCnt, currentCnt, privateCnt, totalSize, currentSize, msgId);
      }
    }

    /// <summary>
    /// Sends the error data, waiting until it has gone out, and then throws the same exception
    /// object. This method never completes normally.
    /// </summary>
    private static async Task ThrowFatalProtocolError(ProtocolErrorCodes errorCode) {
      var fatalProtocolError = new MImapUnexpectedException();
      await errorCode.GetErrorData(ErrorLevel.Error, fatalProtocolError).SendErrorDataIfNeededAsync();
      throw fatalProtocolError;
    }

    #region Format conversion
    /// <summary>
    /// C++のセッションタイプをManageMailのセッションタイプに変換
    /// </summary>
    /// <param name="nativeSessionType">C++のセッションタイプ</param>
    /// <returns>ManageMailのセッションタイプ</returns>
    internal static SessionType? ConvertSessionType(int nativeSessionType) {
      // Native SEND maps to SessionType.Task. Any number outside 0 to 5 gives null, which
      // NotifySessionInfo treats as fatal.
      SessionType? com = null;
      switch (nativeSessionType) {
      case SESSIONDEF_TYPE_NEWMAILRECEIVE:
        com = SessionType.NewMailReceive;
        break;
      case SESSIONDEF_TYPE_BODYRECEIVE:
        com = SessionType.BodyReceive;
        break;
      case SESSIONDEF_TYPE_CHOICERECEIVE:
        com = SessionType.ChoiceReceive;
        break;
      case SESSIONDEF_TYPE_ATTACHRECEIVE:
        com = SessionType.AttachReceive;
        break;
      case SESSIONDEF_TYPE_SEND:
        com = SessionType.Task;
        break;
      case SESSIONDEF_TYPE_JUNKMESSAGEREPORT:
        com = SessionType.JunkMessageReport;
        break;
      }
      return com;
    }

    internal static ProtocolErrorCodes? ConvertProtocolErrorCode(int nativeErrorCode) {
      // A new converter is made on each call. A null result means the native code has no mapping.
      MImapNativeErrorCodesConverter converter = new MImapNativeErrorCodesConverter();
      return converter.ConverProtocolErrorCodes(nativeErrorCode);
    }
    #endregion

    /// <summary>
    /// 結果をListenerに通知
    /// </summary>
    /// <param name="sessionType">セッション種類</param>
    /// <param name="errorCode">エラー種類</param>
    /// <param name="totalCount">全体</param>
    /// <param name="currentCount">現在数</param>
    /// <param name="privateCount">任意の数字を入れる変数</param>
    /// <param name="totalSize">全体のサイズ</param>
    /// <param name="currentSize">現在のサイズ</param>
    private void NotifySessionResult(SessionType sessionType, ProtocolErrorCodes errorCode,
        int totalCount, int currentCount, int privateCount, long totalSize, long currentSize, long msgId) {
      // The result carries only the error code, the total, the success count (taken from
      // currentCount) and message ids. The private count and the sizes are not put into it. By
      // default the ids are just msgId.
      SessionResult data = new SessionResult();
      data.ErrorCodes = errorCode;
      data.TotalCount = totalCount;
      data.SuccessCount = currentCount;
      data.MsgIds = new long[] {msgId};

      // A junk-report result lists every id collected during the session instead, and the set is
      // emptied so the next session starts clean.
      if (sessionType == SessionType.JunkMessageReport) {
        data.MsgIds = GetSuccessReportJunkMsgIds();
        ClearSuccessReportJunkMsgIds();
      }

      if(ProtocolNotification != null) {
        ProtocolNotification.OnSessionResult(Account, sessionType, data, TriggerType.OperationService);
      }
    }

    /// <summary>
    /// 今ＩＭＡＰが何をしているか通知
    /// </summary>
    private static void NotifySessionProgress(SessionType sessionType, int comState, int subType, int totalCount,
             int currentCount, int privateCount, long totalSize, long currentSize, long msgId) {
    }

    /// <summary>
    /// Duplicate ids are ignored by the HashSet, and the array built from it has no guaranteed
    /// order.
    /// </summary>
    private void SetSuccessReportJunkMsgIds(long msgId) {
      _successReportJunkMsgIds.Add(msgId);
    }

    private long[] GetSuccessReportJunkMsgIds() {
      return _successReportJunkMsgIds.ToArray();
    }

    private void ClearSuccessReportJunkMsgIds() {
      _successReportJunkMsgIds.Clear();
    }

    /// <summary>
    /// Announces a message as new only for NewMailReceive sessions with msgId zero or above. The
    /// message must be found in the store and be in a qualifying state, and the id must not have
    /// been announced yet in this session. The folder is looked up with a blocking wait before the
    /// listener is called.
    /// </summary>
    private void NotifyReceivedNewMessage(SessionType sessionType, int comState, long msgId) {
      if (ProtocolNotification == null) {
        Logging.Logging.Error(TAG, "ProtocolNotification is null.", null);
        return;
      }

      if (msgId < 0) {
        return;
      }

      if (sessionType != SessionType.NewMailReceive) {
        return;
      }

      var message = GetMessage(msgId);
      if (message == null) {
        Logging.Logging.Error(TAG, "Failed to get a received IMessage object. [msgId=" + msgId + "]", null);
        return;
      }

      var needsNotify = false;
      switch (comState) {
      // While header, body or attachments are being received, the message is announced only once
      // its body is stored. END always qualifies. Any other state, such as CONNECTING, never does.
      case COREMLIB_UTIL_SESSION_COM_STATE_RECEIVING_HEADER:
      case COREMLIB_UTIL_SESSION_COM_STATE_RECEIVING_BODY:
      case COREMLIB_UTIL_SESSION_COM_STATE_RECEIVING_ATTACH:
        // Notify only if body received.
        needsNotify = message.IsBodyReceived;
        break;
      case COREMLIB_UTIL_SESSION_COM_STATE_END:
        needsNotify = true;
        break;
      }

      if (!needsNotify) {
        return;
      }

      // Equivalent to a Contains check on the set. It stops a second announcement when the same id
      // arrives in several states.
      if (_notifiedMessageIds.Where(arg => arg == msgId).Count() > 0) {
        return;
      }

      var msgIds = new List<long>() { msgId };
      IFolder folder = GetResult(() => DataStore.GetFolderAsync(message.FolderId));
      ProtocolNotification.OnNewMessages(Account, sessionType, folder, msgIds, TriggerType.OperationService);
      // The id is recorded only after the listener returns. If OnNewMessages throws, the message
      // can be announced again later.
      _notifiedMessageIds.Add(msgId);
    }

    #region DataStore

    private IMImapFileOperationInterface MImapFileOperation { get; }
    /// <summary>
    /// Write-only from outside. It should be set before sessions run: without it, new-message and
    /// result notifications are skipped, and only the new-message path logs an error.
    /// </summary>
    public IProtocolNotification ProtocolNotification { private get; set; }

    /// <summary>
    /// Set by RegisterReceiptMail to the stored message after distribution, which may be the moved
    /// copy.
    /// </summary>
    public IMessage? Currnet { get; set; }
    /// <summary>
    /// header received mail
    /// </summary>
    private readonly Dictionary<long, IMessage> _messageCacheForBackup = new Dictionary<long, IMessage>();

    /// <summary>
    /// The cancellation token and cache option are fixed here. File operations always use internal
    /// storage.
    /// </summary>
    public MImap(IAccount account, Purpose purpose, CancellationToken token, DBCacheOption dbCacheOption = DBCacheOption.None) {
      Account = account;
      DataStore = new CommonDataStore();
      MImapFileOperation = new MImapFileOperation(purpose, StorageType.Internal);
      _token = token;
      _dbCacheOption = dbCacheOption;
    }

    /// <summary>
    /// Uses a token that never cancels and no caching.
    /// </summary>
    public MImap(IAccount account, Purpose purpose) :
        this(account, purpose, CancellationToken.None) { }

    /// <summary>
    /// Takes a store from the caller. The token stays default and caching stays None.
    /// </summary>
    internal MImap(IAccount account, Purpose purpose, CommonDataStore store) {
      Account = account;
      DataStore = store;
      MImapFileOperation = new MImapFileOperation(purpose, StorageType.Internal);
    }

    /// <summary>
    /// Returns a managed copy of the struct in unmanaged memory. Changes to the copy reach native
    /// memory only when they are written back with StructureToPtr, which is why every field setter
    /// below ends with that call.
    /// </summary>
    public MImapMessage GetMImapMessage(IntPtr ptr) {
      Type type = typeof(MImapMessage);
      return (MImapMessage)Marshal.PtrToStructure(ptr, type);
    }

    /// <summary>
    /// Disposes the previous holder before making a new one, so only one receipt object is live per
    /// instance. The block is sized to the marshalled struct and filled from the holder's default
    /// message. fDeleteOld is false because the memory is freshly allocated and holds nothing to
    /// release.
    /// </summary>
    public IntPtr NewReceiptMailObject() {
      _receiptMessageHolder?.Dispose();
      _receiptMessageHolder = new MImapMessageHolder();

      MImapMessage m = _receiptMessageHolder.CurrentMessage;

      _receiptMessageHolder.NewReceiptObject = Marshal.AllocHGlobal(Marshal.SizeOf(m));
      Marshal.StructureToPtr(m, _receiptMessageHolder.NewReceiptObject, false);

      return _receiptMessageHolder.NewReceiptObject;
    }

    /// <summary>
    /// Only ever sets body-broken from false to true. It returns early when the message is missing,
    /// already broken, or when the flag argument is 0. The update waits synchronously, and any
    /// exception is logged rather than passed to native code.
    /// </summary>
    public void SetMdbMailFlags(long msgId, int isStructureIrregularity) {
      try {
        IMessage? message = GetMessage(msgId);
        if (message == null) {
          return;
        }

        if (message.IsBodyBroken) {
          return;
        }

        if (!ConvertToBool(isStructureIrregularity)) {
          return;
        }

        message.SetBodyBroken(true);

        DataStore.UpdateMessageBodyRx(Account, message, null).Wait();
      } catch (Exception e) {
        Logging.Logging.Error("SetMdbMailFlags", $"Excpetion ocurred. [msgId={msgId}, isStructureIrregularity={isStructureIrregularity}]", e);
      }
    }

    /// <summary>
    /// Uses the instance account's id and receive user name, not the int argument.
    /// </summary>
    public void SetMdbUidHasBeenRemoved(int account, long uid) {
      new MImapStore().SetUidHasBeenRemoved(Account.AccountId, uid, Account.ReceiveUserName);
    }
    /// <summary>
    /// Stores the raw native month. GetDate adds 1 when it builds the DateTime, so native months
    /// are zero-based: 0 stands for January.
    /// </summary>
    public void SetDate(IntPtr receiptMailObj, int isValidDate, int isValidZone, int year, int mon,
                int mday, int hour, int min, int sec, int msec, int zone) {
      MImapMessage d = GetMImapMessage(receiptMailObj);

      d.IsValidDate = ConvertToBool(isValidDate);
      d.IsValidZone = ConvertToBool(isValidZone);
      MImapDateTime m = new MImapDateTime();
      m.SetParams(year, mon, mday, hour, min, sec, msec, zone);
      d.DateTime = m;

      Marshal.StructureToPtr(d, receiptMailObj, false);
    }

    /// <summary>
    ///
    /// </summary>
    /// <param name="receiptMailObj"></param>
    /// <param name="isHidden"></param>
    /// <param name="isSeen"></param>
    /// <param name="isStractureIrregularity"></param>
    /// <param name="isBroken"></param>
    public void SetFlags(IntPtr receiptMailObj, int isHidden, int isFreemail, int isSeen, int isStractureIrregularity, int isBroken) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      m.IsHidden = ConvertToBool(isHidden);
      m.IsFreeMail = ConvertToBool(isFreemail);
      m.IsSeen = ConvertToBool(isSeen);
      m.IsStructureIrregularity = ConvertToBool(isStractureIrregularity);
      m.IsBroken = ConvertToBool(isBroken);
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }


    /// <summary>
    /// CopyArea duplicates every native buffer into new unmanaged memory, so native code may free
    /// its own buffers once this call returns. Each length is stored next to its copy for later
    /// decoding.
    /// </summary>
    public void AppendImAttachment(IntPtr receiptMailObj, IntPtr name, int nameLen, int nameCharset, int type, int subtype,
    IntPtr deviceName, int deviceNameLen, int deviceNameCharset, long realSize, IntPtr contentId, int contentIdLen, int isInData, IntPtr location, int locationLen, long sourceSize, int encoding) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MImapAttachment attachment = new MImapAttachment {
        Name = CopyArea(name, nameLen), NameLen = nameLen, NameCharset = nameCharset, Type = type, SubType = subtype,
        DeviceName = CopyArea(deviceName, deviceNameLen), DeviceNameLen = deviceNameLen, DeviceNameCharset = deviceNameCharset,
        RealSize = realSize, ContentId = CopyArea(contentId, contentIdLen),
        ContentIdLen = contentIdLen, IsInData = ConvertToBool(isInData), Location = CopyArea(location, locationLen), LocationLen = locationLen, SourceSize = sourceSize,
        Encoding = encoding};

      m.AddAttachment(attachment);
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Shared by both body setters. Only isBrokenTail needs converting from int to bool here;
    /// MImapBody.SetParams takes the rest as they are.
    /// </summary>
    private MImapBody CreateBody(IntPtr text, int textLen, int isBrokenTailInt, IntPtr location, int locationLen, long sourceSize, int encoding, int charset) {
      bool isBrokenTail = ConvertToBool(isBrokenTailInt);
      MImapBody b = new MImapBody();
      b.SetParams(text, textLen, isBrokenTail, location, locationLen, sourceSize, encoding, charset);
      return b;
    }


    /// <summary>
    ///
    /// </summary>
    /// <param name="receiptMailObj">Receive mail.</param>
    /// <param name="text">Mail body.</param>
    /// <param name="textLen">Mail body length.</param>
    /// <param name="location">位置情報</param>
    /// <param name="charset">Character set.</param>
    public void SetHtmlBody(IntPtr receiptMailObj, IntPtr text, int textLen, int isBrokenTail, IntPtr location, int locationLen, long sourceSize, int encoding, int charset) {
      // Replaces any body set earlier on this receipt object, so the last of SetHtmlBody and
      // SetPlainBody called wins.
      MImapBody b = CreateBody(text, textLen, isBrokenTail, location, locationLen, sourceSize, encoding, charset);
      b.IsHtml = true;

      MImapMessage m = GetMImapMessage(receiptMailObj);
      m.Body = b;
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    public void SetPlainBody(IntPtr receiptMailObj, IntPtr text, int textLen, int isBrokenTail, IntPtr location, int locationLen, long sourceSize, int encoding, int charset) {
      MImapBody b = CreateBody(text, textLen, isBrokenTail, location, locationLen, sourceSize, encoding, charset);
      b.IsHtml = false;

      MImapMessage m = GetMImapMessage(receiptMailObj);
      m.Body = b;
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Expects the data of all attachments joined into one buffer. MImapVMessageMessageCreater
    /// later splits it in attachment order, using each RealSize.
    /// </summary>
    public void SetAttachmentData(IntPtr receiptMailObj, IntPtr data, int dataLen) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      m.AttachmentData = CopyArea(data, dataLen);
      m.AttachmentDataLen = dataLen;

      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    public void SetSubject(IntPtr receiptMailObj, IntPtr subject, int subjectLen, int charset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      m.Subject = CopyArea(subject, subjectLen);
      m.SubjectLen = subjectLen;
      m.SubjectCharset = charset;

      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    public void SetRemoteUid(IntPtr receiptMailObj, int isRemote, long uid) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      m.IsRemote = ConvertToBool(isRemote);
      m.RemoteUid = uid;

      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Needs an M-IMAP account and uses the first Inbox folder in the account's folder list. The
    /// message is built from the receipt struct, stored and filed, and the id of the filed message
    /// is returned.
    /// </summary>
    public long RegisterMdbReceiptMail(IntPtr receiptMailObj, int account) {
      IAccount? account_ = Account;
      // Receipt registration requires an M-IMAP account and an Inbox folder. Without either, -1 is
      // returned and nothing is stored.
      if (account_ == null || account_.ProtocolType != ProtocolType.MIMAP) {
        return UID_NOT_REGISTERED;
      }

      var allFolders = GetResult(() => DataStore.GetFolderListAsync(account_));
      IFolder? folder = allFolders.FirstOrDefault((arg) => arg.FolderType == FolderType.Inbox);

      if (folder != null) {
        MImapMessage m = GetMImapMessage(receiptMailObj);
        MImapReceiveMessageCreater creater = new MImapReceiveMessageCreater(this);
        IMessage message = creater.CreateMessage(m, account_, folder);
        return RegisterReceiptMail(message);
      }

      return UID_NOT_REGISTERED;
    }

    /// <summary>
    /// Only the Shift_JIS charset gets special conversion. Every other charset, ISO-2022-JP and
    /// EUC-JP included, is decoded as UTF-8. ptr must be non-zero, because a zero pointer gives
    /// null bytes, which the UTF-8 path cannot decode.
    /// </summary>
    internal string GetString(IntPtr ptr, int length, int charset = (int)MDB_CHARSET.UTF8) {
      byte[] bytes = ConvertToBytes(ptr, length);

      if (charset == (int)MDB_CHARSET.SHIFTJIS) {
        return CharsetConvertor.ConvertToUTF8FromSJIS(bytes, CharsetConvertor.CharSet.UTF8);
      }

      return Encoding.UTF8.GetString(bytes, 0, length);
    }

    /// <summary>
    /// Converts the native date to Unix milliseconds, and returns 0 when the date is flagged
    /// invalid or its parts do not form a real day. For example, year 2020, month 0, day 15,
    /// 10:30:45.500 becomes 2020-01-15 10:30:00 UTC, then seconds and milliseconds are added. Month
    /// 1 with day 30 (February 30) returns 0.
    /// </summary>
    internal long GetDate(MImapMessage src) {
      if (!src.IsValidDate) {
        return 0;
      }

      DateTime _date;
      try {
        _date = new DateTime(src.DateTime.Year,
          src.DateTime.Month + 1,
          src.DateTime.MDay,
          src.DateTime.Hour,
          src.DateTime.Minute,
          0,
          DateTimeKind.Utc);
      }
      catch (System.ArgumentOutOfRangeException) {
        return 0;
      }

      // Seconds and milliseconds are added instead of being passed to the constructor, so a
      // seconds value of 60 rolls into the next minute instead of throwing.
      _date = _date
        .AddSeconds(src.DateTime.Second)
        .AddMilliseconds(src.DateTime.MilliSecond);

      // The zone value is split into whole hours (division) and leftover minutes (remainder), and
      // both are added. Zone 540 adds 9 hours and 0 minutes. Zone -90 adds -1 hour and -30
      // minutes, because both operators keep the sign.
      if (src.IsValidZone) {
        int minute = src.DateTime.TimeZone / 60;
        int hour = src.DateTime.TimeZone % 60;
        _date = _date.AddHours(minute).AddMinutes(hour);
      }

      return (long)(_date - UNIX_EPOCH).TotalMilliseconds;
    }

    /// <summary>
    /// A null message returns -1. Otherwise the message is stored, Wait returning the stored copy,
    /// and then filed by distribution rules with a blocking wait. The id returned is the one of the
    /// filed message.
    /// </summary>
    internal long RegisterReceiptMail(IMessage? message) {
      if (message == null) {
        return UID_NOT_REGISTERED;
      }

      IMessage addedMessage = DataStore.AddMessageRx(Account, new[] { message }, false).Wait();

      Currnet = GetResult(() => {
        return DistributeMessageAsync(addedMessage);
      });
      return Currnet.MessageId;
    }

    /// <summary>
    /// The message is moved only when distribution returns OK with a target folder. If the move
    /// returns no messages, or no move happens, the unmoved message is returned.
    /// </summary>
    private async Task<IMessage> DistributeMessageAsync(IMessage message) {
      IDistributionResult distributionResult = await DataStore.DistributeMessageAsync(message);

      if (distributionResult.DistributionResult == DistributionResult.OK && distributionResult.Folder != null) {
        IList<IMessage> movedMessages = await DataStore.MoveMessageAsync(Account, new[] { message }, distributionResult.Folder, syncRemote: false
            , clearUidFlag: ClearUidFlag.FlagAndUid, container: null);

        IMessage? moved = movedMessages.FirstOrDefault();
        if (moved != null) {
          return moved;
        }
      }

      return message;
    }

    /// <summary>
    /// Receive the from as address
    /// </summary>
    /// <param name="receiptMailObj">Receive mail</param>
    /// <param name="addrSpec">Receving address</param>
    /// <param name="addrSpecLen">Receiving address length</param>
    /// <param name="addrSpecCharset">Character set</param>
    /// <param name="nickName">Receiving nick name</param>
    /// <param name="nickNameLen">Receiving nick name length</param>
    /// <param name="nickNameCharset"></param>
    public void SetFromFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset,
                    IntPtr nickName, int nickNameLen, int nickNameCharset) {
      // Builds the address from native buffers and replaces any From set earlier. The To, Cc and
      // Bcc variants add an entry instead of replacing one, and the versions without a nickname
      // leave it empty.
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress f = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
      m.From = f;
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Receive the reply to as address
    /// </summary>
    /// <param name="receiptMailObj">Receive mail</param>
    /// <param name="addrSpec">Receiving reply to address</param>
    /// <param name="addrSpecLen">Receiving reply to address length</param>
    /// <param name="addrSpecCharset">Character set</param>
    /// <param name="nickName">Receiving nick name</param>
    /// <param name="nickNameLen">Receiving nick name length</param>
    /// <param name="nickNameCharset"></param>
    public void SetReplyToFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset,
                    IntPtr nickName, int nickNameLen, int nickNameCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress r = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
      m.ReplyTo = r;
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Receive the to as address
    /// </summary>
    /// <param name="receiptMailObj">Receive mail</param>
    /// <param name="addrSpec">Receiving to address</param>
    /// <param name="addrSpecLen">Receiving to address length</param>
    /// <param name="addrSpecCharset">Character set</param>
    /// <param name="nickName">Receiving nick name</param>
    /// <param name="nickNameLen">Receiving nick name length</param>
    /// <param name="nickNameCharset"></param>
    public void AppendToFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset,
                    IntPtr nickName, int nickNameLen, int nickNameCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress t = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
      m.AddToAddress(t);
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Receive the cc as address
    /// </summary>
    /// <param name="receiptMailObj">Receive mail</param>
    /// <param name="addrSpec">Receiving cc address</param>
    /// <param name="addrSpecLen">Receiving cc address length</param>
    /// <param name="addrSpecCharset">Character set</param>
    /// <param name="nickName">Receiving nick name</param>
    /// <param name="nickNameLen">Receiving nick name length</param>
    /// <param name="nickNameCharset"></param>
    public void AppendCcFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset,
                    IntPtr nickName, int nickNameLen, int nickNameCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress c = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
      m.AddCcAddress(c);
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Receive the from as address (without nick name)
    /// </summary>
    /// <param name="receiptMailObj">Receive mail</param>
    /// <param name="addrSpec">Receiving from address</param>
    /// <param name="addrSpecLen">Receiving from address length</param>
    /// <param name="addrSpecCharset">Character set</param>
    public void SetFrom(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress f = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset);
      m.From = f;
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Receive the reply to as address (without nick name)
    /// </summary>
    /// <param name="receiptMailObj">Receive mail</param>
    /// <param name="addrSpec">Receiving reply to address</param>
    /// <param name="addrSpecLen">Receiving reply to address length</param>
    /// <param name="addrSpecCharset">Character set</param>
    public void SetReplyTo(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress r = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset);
      m.ReplyTo = r;
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Receive the to as address (without nick name)
    /// </summary>
    /// <param name="receiptMailObj">Receive mail</param>
    /// <param name="addrSpec">Receiving to address</param>
    /// <param name="addrSpecLen">Receiving to address length</param>
    /// <param name="addrSpecCharset">Character set</param>
    public void AppendTo(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress t = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset);
      m.AddToAddress(t);
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Receive the cc as address (without nick name)
    /// </summary>
    /// <param name="receiptMailObj">Receive mail</param>
    /// <param name="addrSpec">Receiving cc address</param>
    /// <param name="addrSpecLen">Receiving cc address length</param>
    /// <param name="addrSpecCharset">Character set</param>
    public void AppendCc(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress c = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset);
      m.AddCcAddress(c);
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Returns null both for a missing message and for a message with no attachments. Every
    /// index-based attachment query below treats null as "no attachment at this index".
    /// </summary>
    public AttachmentList GetAttachmentsWithData(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return null;
      }

      var attachments = message.Attachment;
      if (attachments == null || 0 >= attachments.Count()) {
        return null;
      }

      return attachments;
    }

    /// <summary>
    /// A missing location gives a one-byte placeholder with length 0, so native code always gets a
    /// pointer it can free. Otherwise the location bytes are copied and their length written. Both
    /// kinds of pointer are recorded in BodyLocationList.
    /// </summary>
    public IntPtr GetMdbMailBodyLocation(long msgId, IntPtr outLocationLen) {
      IntPtr ptr = IntPtr.Zero;

      var bodyLocation = new MImapStore().GetMdbMailBodyLocation(msgId);
      if (bodyLocation == null) {
        ptr = AllocDummyPtr(outLocationLen);
      } else {
        Marshal.Copy(new[] { bodyLocation.Length }, 0, outLocationLen, 1);
        ptr = Marshal.AllocHGlobal((Marshal.SizeOf(typeof(byte)) * (bodyLocation.Length + 1)));
        Marshal.Copy(bodyLocation, 0, ptr, bodyLocation.Length);
      }

      _receiptMessageHolder.BodyLocationList.Add(ptr);

      return ptr;
    }

    public IntPtr GetMdbMailFromAddrSpec(long msgId, IntPtr outAddrLen) {
      // A missing message or From address gives the placeholder with length 0. Otherwise the
      // address is returned as UTF-8 with a trailing zero.
      var from = GetMessage(msgId)?.From?.Address;
      IntPtr ptr = IntPtr.Zero;

      if (from == null) {
        ptr = AllocDummyPtr(outAddrLen);
      }else {
          ptr = ToIntPtr(from, outAddrLen);
      }
      _receiptMessageHolder.FromAddressList.Add(ptr);

      return ptr;
    }

    /// <summary>
    /// A negative or out-of-range index, an unknown address type, or a missing message returns
    /// IntPtr.Zero without writing a length.
    /// </summary>
    public IntPtr GetMdbMailToCcBccAddrSpec(long msgId, int index, IntPtr outAddrLen, AddressType type) {
      if (index < 0) {
        return IntPtr.Zero;
      }
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return IntPtr.Zero;
      }

      string? addrSpec = null;
      switch (type) {
      case AddressType.To:
        if (index < message.To.Count()) {
          addrSpec = message.To[index].Address;
        }
        break;
      case AddressType.Cc:
        if (index < message.Cc.Count()) {
          addrSpec = message.Cc[index].Address;
        }
        break;
      case AddressType.Bcc:
        if (index < message.Bcc.Count()) {
          addrSpec = message.Bcc[index].Address;
        }
        break;
      }
      if (addrSpec == null) {
        return IntPtr.Zero;
      }
      return ToIntPtr(addrSpec, outAddrLen);
    }

    /// <summary>
    /// A missing message or subject returns IntPtr.Zero and leaves the length untouched. Otherwise
    /// the subject is returned as UTF-8 with a trailing zero.
    /// </summary>
    public IntPtr GetMdbMailSubject(long msgId, IntPtr outSubjectLen) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return IntPtr.Zero;
      }

      string? subject = message.Subject;
      if (subject == null) {
        return IntPtr.Zero;
      }

      IntPtr ptr = ToIntPtr(subject, outSubjectLen);
      _receiptMessageHolder.SubjectList.Add(ptr);

      return ptr;
    }


    public bool GetMdbMailHasBody(long msgId) {
      return true;//メールが存在する時はHeaderは必ず持ってるから，これは常にtrueを返せば良いと思われる
    }

    /// <summary>
    /// Get is existing a mail.
    /// </summary>
    /// <param name="msgId">Message-ID</param>
    /// <returns>True if exits</returns>
    public bool GetMdbMailIsExisting(long msgId) {
      if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
        if (_getMdbMailIsExistingCache.TryGetValue(msgId, out bool result)) {
          return result;
        }
      }
      // The Rx query is enumerated with a blocking wait. The message exists when at least one item
      // comes back.
      bool actualResult = DataStore.GetMessageRx(new[] { msgId }, null).ToEnumerable().ToList().Count != 0;
      if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
        _getMdbMailIsExistingCache[msgId] = actualResult;
      }
      return actualResult;
    }
    private Dictionary<long, bool> _getMdbMailIsExistingCache = new Dictionary<long, bool>();

    public bool GetMdbMailIsHtmlMail(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return false;
      }
      return message.ContentType == ContentType.Html;
    }

    public bool GetMdbMailIsSent(long msgId) {
      IMessage message = GetMessage(msgId);
      if(message == null) {
        return false;
      }
      return (message.MessageKind == MessageKind.Sent);
    }

    /// <summary>
    /// (public since 3.0)
    /// </summary>
    /// <param name="msgId"></param>
    public void SetMdbMailIsSent(long msgId) {
      // Marks the message as sent, timestamped with the current local time. Before that, the
      // referred message gets the answered or forwarded flag. The message is then filed by
      // distribution rules; when nothing is moved, it goes to the account's Sent folder, and when
      // that folder does not exist the method stops. Exceptions are logged and not rethrown.
      try {
        IMessage? message = GetMessage(msgId);
        if (message == null) {
          return;
        }

        if (message.ReferMessageId > 0) {
          UpdateReferMessage(message);
        }

        var sentResultContainers = new List<ISentResultContainer>();
        var sentResultContainer = new SentResultContainerBuilder(Account.AccountId, (int)message.MessageId)
            .MessageKind(MessageKind.Sent)
            .Date(DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now))
            .SentErrorCode(0)
            .Build();
        sentResultContainers.Add(sentResultContainer);

        Wait(() => DataStore.UpdateMessagesForSentResultAsync(Account, sentResultContainers));

        IDistributionResult distributionResult = GetResult(() => DataStore.DistributeMessageAsync(message));
        IList<IMessage> movedMessages = null;

        if (distributionResult.DistributionResult == DistributionResult.OK && distributionResult.Folder != null) {
          movedMessages = GetResult(() => DataStore.MoveMessageAsync(Account, new IMessage[] { message }, distributionResult.Folder, syncRemote: false
              , clearUidFlag: ClearUidFlag.FlagAndUid, container: null));
        }



        if (movedMessages == null || (!movedMessages.Any())) {
          IList<IFolder> folders = GetResult(() => DataStore.GetFolderListAsync(Account));
          IFolder sentFolder = folders.FirstOrDefault((f) => f.FolderType == FolderType.Sent);
          if (sentFolder == null) {
            //Can't sent delegate
            return;
          }
          GetResult(() => DataStore.MoveMessageAsync(Account, new IMessage[] { message }, sentFolder, syncRemote: false
              , clearUidFlag: ClearUidFlag.FlagAndUid, container: null));
        }
      } catch (Exception e) {
        Logging.Logging.Error("SetMdbMailIsSent", $"Excpetion ocurred. [msgId={msgId}]", e);
      }
    }

    /// <summary>
    /// Keeps the referred message's existing status and adds one flag. AnsweredMail is checked
    /// first, so a sent message with both flags passes on only AnsweredMail.
    /// </summary>
    private void UpdateReferMessage(IMessage sentMessage) {
      var referMessage = GetMessage(sentMessage.ReferMessageId);
      if (referMessage == null) {
        return;
      }

      var status = referMessage.Status;
      if (sentMessage.Status.HasFlag(MessageStatus.AnsweredMail)) {
        status |= MessageStatus.AnsweredMail;
      }
      else if (sentMessage.Status.HasFlag(MessageStatus.ForwardMail)) {
        status |= MessageStatus.ForwardMail;
      }

      DataStore.UpdateMessageFlagsRx(
          new List<IFlagsContainer> {
                        new FlagsContainerBuilder(referMessage.AccountId, referMessage.MessageId, referMessage.FolderId)
                            .Status(status)
                            .Build()
          }, false).Wait();
    }

    public bool GetMdbMailIsBodyBrokenTail(long msgId) {
      IMessage message = GetMessage(msgId);
      if(message == null) {
        return false;
      }
      return message.IsBodyBrokenTail;
    }

    public bool GetMdbMailIsBroken(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return false;
      }
      return message.IsBodyBroken;
    }


    /// <summary>
    /// Reports forward only for the FreeMailReply message type. No other message type counts.
    /// </summary>
    public bool GetMdbMailIsForward(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return false;
      }
      return message.MessageType == MessageType.FreeMailReply;
    }

    public bool GetMdbMailIsHidden(long msgId) {
      // ManageMail don't have isHidden variable.
      return false;
    }

    /// <summary>
    /// With caching on, a repeat call returns the same pointer as the first call and writes the
    /// cached length. A missing message or a null body gives the one-byte placeholder with length
    /// 0, and that placeholder is cached as well. A real body is UTF-8 with a trailing zero, and
    /// its length does not count the zero.
    /// </summary>
    public IntPtr GetMdbMailBody(long msgId, IntPtr outBodyLen) {
      if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
        if (_bodyCache.TryGetValue(msgId, out Tuple<IntPtr, int> cache)) {
          Marshal.WriteInt32(outBodyLen, cache.Item2);
          return cache.Item1;
        }
      }

      IntPtr ptr = IntPtr.Zero;
      IMessage message = GetMessage(msgId);

      if (message == null) {
        ptr = AllocDummyPtr(outBodyLen);
        _receiptMessageHolder.BodyList.Add(ptr);
        if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
          _bodyCache[msgId] = Tuple.Create(ptr, 0);
        }
        return ptr;
      }

      string? bodyData = GetResult(() => message.GetBodyDataAsync());
      if (bodyData == null) {
        ptr = AllocDummyPtr(outBodyLen);
        _receiptMessageHolder.BodyList.Add(ptr);
        if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
          _bodyCache[msgId] = Tuple.Create(ptr, 0);
        }
        return ptr;
      }

      var body = ToIntPtr2(bodyData, outBodyLen);
      if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
        _bodyCache[msgId] = body;
      }
      ptr = body.Item1;
      _receiptMessageHolder.BodyList.Add(ptr);

      return ptr;
    }
    private Dictionary<long, Tuple<IntPtr, int>> _bodyCache = new Dictionary<long, Tuple<IntPtr, int>>();

    public int GetMdbMailBodySourceSize(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return 0;
      }
      return message.BodySize;
    }

    /// <summary>
    /// A missing message gives 0, which is MDB_CHARSET.UNKNOWN.
    /// </summary>
    public int GetMdbMailBodyCharset(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return 0;
      }
      return (int)ConvertCharsetToMdbCharset(message.Charset);
    }

    /// <summary>
    /// Return value is wrongly Transfer Encoding if return value is zero.
    /// </summary>
    /// <param name="msgId"></param>
    /// <returns></returns>
    public int GetMdbMailBodyEncoding(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return 0;
      }
      return (int)message.BodyEncoding;
    }

    /// <summary>
    /// The attachment count is cached per msgId when caching is on, and a missing message or an
    /// empty list caches 0.
    /// </summary>
    public int GetMdbMailAttachmentCount(long msgId) {
      if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
        if (_attachmentCountCache.TryGetValue(msgId, out int result)) {
          return result;
        }
      }
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null) {
        if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
          _attachmentCountCache[msgId] = 0;
        }
        return 0;
      }
      int cnt = attachments.Count();
      if (_dbCacheOption == DBCacheOption.UseCacheForSendMsg || _dbCacheOption == DBCacheOption.UseCacheForBackup) {
        _attachmentCountCache[msgId] = cnt;
      }
      return cnt;
    }
    private Dictionary<long, int> _attachmentCountCache = new Dictionary<long, int>();

    /// <summary>
    /// A missing message reports uid 0.
    /// </summary>
    public long GetMdbMailUid(long msgId) {
      return GetMessage(msgId)?.Uid ?? 0;
    }

    public long GetMdbMailToCcBccCount(long msgId, AddressType type) {
      var message = GetMessage(msgId);
      if (message == null) {
        return 0;
      }
      int cnt = 0;
      switch (type) {
      case AddressType.To:
        cnt = message.To.Count();
        break;
      case AddressType.Cc:
        cnt = message.Cc.Count();
        break;
      case AddressType.Bcc:
        cnt = message.Bcc.Count();
        break;
      }
      return cnt;
    }

    public bool GetMdbMailsCanAppendBody(IntPtr msgIds) {
      return true;
    }

    /// <summary>
    /// Converts appended body text from the stored message's charset to UTF-8 before saving it.
    /// ISO-2022-JP and US-ASCII sources are read as Shift_JIS. A missing message gives charset 0,
    /// UNKNOWN, whose encoding falls back to shift_jis, and it then goes through Encoding.Convert,
    /// not the CharsetConvertor path.
    /// </summary>
    public bool AppendMdbMailBody(long msgId, IntPtr body, int bodyLen, bool brokenTail) {
      int sentCharset = GetMdbMailBodyCharset(msgId);
      if (sentCharset == (int)MDB_CHARSET.ISO2022JP || sentCharset == (int)MDB_CHARSET.USASCII) {
        sentCharset = (int)MDB_CHARSET.SHIFTJIS;
      }

      byte[] bytes = ConvertToBytesWithEncoding(body, bodyLen, (MDB_CHARSET)sentCharset, MDB_CHARSET.UTF8);
      return new MImapStore().AppendMailBody(msgId, bytes, brokenTail);
    }

    /// <summary>
    /// Native code has already written the file at deviceName. The file is moved to the
    /// attachment's Url in local storage, replacing any file there, and the received size and
    /// backup info are updated. The caller blocks on Task.Run(...).Result, so an exception from the
    /// task surfaces as AggregateException.
    /// </summary>
    public bool SetMdbMailAttachmentReceived(long msgId, int index, IntPtr deviceName, int deviceNameLen, long size) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return false;
      }
      string fullPath = ConvertToString(deviceName, deviceNameLen);

      _ = Task.Run(async () => {
        var src = CrossStorage.FileSystem.GetFileFromPath(fullPath);

        var path = attachments[index].Url;
        var dest = await LocalStorage.CreateFileAsync(path);
        src.Move(dest.FullPath, NameCollisionOption.ReplaceExisting);

        await DataStore.UpdateAttachmentReceivedAsync(Account, path, (int)size);
        await new MImapStore().UpdateBackupInfoByMessageIdAsync(msgId);
        return 0;
      }).Result;

      return true;
    }

    /// <summary>
    /// Returns Zero for a missing attachment or content id. Otherwise a UTF-8 buffer is returned
    /// and recorded in ContentIdList.
    /// </summary>
    public IntPtr GetMdbMailAttachmentContentID(long msgId, int index, IntPtr outContentIdLen) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return IntPtr.Zero;
      }
      string contentId = attachments[index].ContentId;
      if (contentId == null) {
        return IntPtr.Zero;
      }
      IntPtr ptr = ToIntPtr(contentId, outContentIdLen);

      _receiptMessageHolder.ContentIdList.Add(ptr);

      return ptr;
    }

    /// <summary>
    /// Maps the stored Url and storage type to a device file name through MImapFileOperation. A
    /// null result returns Zero.
    /// </summary>
    public IntPtr GetMdbMailAttachmentDfFileName(long msgId, int index, IntPtr outDeviceFileNameLen) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return IntPtr.Zero;
      }

      string url = attachments[index].Url;
      StorageType storageType = attachments[index].StorageType;
      string deviceFileName = MImapFileOperation.ConvertToDeviceFileName(url, storageType);
      if (deviceFileName == null) {
        return IntPtr.Zero;
      }
      IntPtr ptr = ToIntPtr(deviceFileName, outDeviceFileNameLen);

      _receiptMessageHolder.AttachementDeviceFileNameList.Add(ptr);
      return ptr;
    }

    public int GetMdbMailAttachmentEncoding(long msgId, int index) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return 0;
      }
      return attachments[index].Encoding;
    }

    /// <summary>
    /// Copies the raw location bytes with a trailing zero and writes their length without that
    /// zero. A missing location returns Zero.
    /// </summary>
    public IntPtr GetMdbMailAttachmentLocation(long msgId, int index, IntPtr outLocationLen) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return IntPtr.Zero;
      }
      byte[] location = attachments[index].Location;
      if (location == null) {
        return IntPtr.Zero;
      }
      IntPtr ptr = ConvertFromBytes(location, location.Length);

      Marshal.WriteInt32(outLocationLen, location.Length);

      _receiptMessageHolder.AttachementLocationList.Add(ptr);

      return ptr;
    }

    /// <summary>
    /// Unlike most getters, a missing attachment or file name still returns a one-byte placeholder
    /// with length 0, so native code always gets a pointer here. Every pointer is recorded in
    /// AttachementFileNameList.
    /// </summary>
    public IntPtr GetMdbMailAttachmentName(long msgId, int index, IntPtr outFileNameLen) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        IntPtr ptr = AllocDummyPtr(outFileNameLen);
        _receiptMessageHolder.AttachementFileNameList.Add(ptr);
        return ptr;
      }
      string fileName = attachments[index].FileName;
      if (fileName == null) {
        IntPtr ptr = AllocDummyPtr(outFileNameLen);
        _receiptMessageHolder.AttachementFileNameList.Add(ptr);
        return ptr;
      }
      IntPtr ptr2 = ToIntPtr(fileName, outFileNameLen);

      _receiptMessageHolder.AttachementFileNameList.Add(ptr2);

      return ptr2;
    }

    public bool GetMdbMailIsAttachmentDataCandidateForInData(long msgId, int index) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return false;
      }
      return attachments[index].Type == AttachmentType.Inline;
    }

    public int GetMdbMailAttachmentSourceSize(long msgId, int index) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return 0;
      }
      return attachments[index].SourceSize;
    }

    /// <summary>
    /// Maps the store result to 1 or 0.
    /// </summary>
    public int SetMdbMailIsRemovedFromServer(long msgId) {
      bool result = GetResult(() => DataStore.UpdateMessageRemovedAsync(Account, msgId));
      return result ? 1 : 0;
    }

    public int GetMdbMailIsAttachmentDataExisting(long msgId, int index) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return 0;
      }
      var attachment = attachments[index];
      // Data counts as present only for an inline attachment with a nonzero size that is not
      // marked size-over.
      if (attachment.Type == AttachmentType.Inline
          && attachment.Size > 0
          && !attachment.IsSizeOver) {      // SizeOver is attachement data is too big
        return 1;
      }
      return 0;
    }

    public int GetMdbMailCanSaveAttachment(long msgId, int index) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return 0;
      }
      return 1;
    }

    /// <summary>
    /// If the message's folder cannot be found, nothing is written and 0 is returned. Otherwise the
    /// buffer is written to the attachment's Url through a CountedStream, so the received size
    /// recorded is the number of bytes actually written. The backup timestamp is updated unless the
    /// folder is Drafts.
    /// </summary>
    internal async Task<int> WriteAttachmentDataAsync(IMessage message, IAttachment attachment, byte[] buffer) {
      return await Task.Run(async () => {
        IFolder folder = await DataStore.GetFolderAsync(message.FolderId);
        if (folder == null) {
          return 0;
        }
        string path = attachment.Url;
        using (Stream stream = await LocalStorage.GetWritableStreamAsync(path)) {
          using (CountedStream countedStream = new CountedStream(stream)) {
            ((Stream)countedStream).Write(buffer, 0, buffer.Length);
            await DataStore.UpdateAttachmentReceivedAsync(Account, path, countedStream.WrittenCount);
            if (folder.FolderType != FolderType.Drafts) {
              var backupInfoData = new BackupInfoData();
              backupInfoData.TargetLastUpdateDate = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now);
              await DataStore.UpdateBackupInfoAsync(new LocalBackupInfo(backupInfoData));
            }
          }
        }
        return 1;
      });
    }

    /// <summary>
    /// C++ to C#
    /// </summary>
    /// <param name="msgId">MessageID</param>
    /// <param name="index">index</param>
    /// <param name="attachmentData">attachment data</param>
    /// <param name="attachmentDataSize">size of the attachment</param>
    /// <returns></returns>
    public int SetMdbMailAttachmentDataReceived(long msgId, int index, IntPtr attachmentData, int attachmentDataSize) {
      // Reads attachments straight from the message instead of using GetAttachmentsWithData. A
      // zero pointer or a non-positive size still writes an empty buffer, which records a received
      // size of 0.
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return 0;
      }
      AttachmentList attachments = message.Attachment;
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return 0;
      }
      byte[] attachmentBuf;
      if (attachmentData != IntPtr.Zero && attachmentDataSize > 0) {
        attachmentBuf = new byte[attachmentDataSize];
        Marshal.Copy(attachmentData, attachmentBuf, 0, attachmentDataSize);
      }
      else {
        attachmentBuf = new byte[0];
      }

      return GetResult(() => WriteAttachmentDataAsync(message, attachments[index], attachmentBuf));
    }

    /// <summary>
    /// Notify when attachment size over the limit.
    /// </summary>
    /// <param name="msgId">Message ID</param>
    /// <param name="index">index of attachment</param>
    /// <param name="size">size of attachment</param>
    public int SetMdbMailAttachmentTooBig(long msgId, int index, long size) {
      // The size-over mark with the size cast to int is saved first. A missing folder then returns
      // 0, even though the mark is already stored. The backup timestamp is skipped for Drafts.
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return 0;
      }
      AttachmentList attachments = message.Attachment;
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return 0;
      }
      IAttachment attachment = attachments[index];

      return Task.Run(async () => {
        await DataStore.UpdateAttachmentSizeOverAsync(Account, attachment.Url, (int)size);
        IFolder folder = await DataStore.GetFolderAsync(message.FolderId);
        if (folder == null) {
          return 0;
        }
        if (folder.FolderType != FolderType.Drafts) {
          var backupInfoData = new BackupInfoData();
          backupInfoData.TargetLastUpdateDate = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now);
          await DataStore.UpdateBackupInfoAsync(new LocalBackupInfo(backupInfoData));
        }
        return 1;
      }).Result;
    }

    /// <summary>
    /// Decodes the HTML as UTF-8, strips it with MessageBodyUtility and converts it to plain text
    /// with the resolved IHtmlUtil. The returned buffer has one spare byte, and the written length
    /// counts only the text bytes. The pointer is not recorded by this object.
    /// </summary>
    public IntPtr HtmlToPlain(IntPtr html, int htmlLen, IntPtr outPlainLen) {
      //  For C++ native method call.
      byte[] htmlBuf = new byte[htmlLen];
      Marshal.Copy(html, htmlBuf, 0, htmlLen);
      string converted = MessageBodyUtility.StripHtmlBody(Encoding.UTF8.GetString(htmlBuf, 0, htmlBuf.Length));
      string plainString = DependencyManager.Instance.Container.Resolve<IHtmlUtil>().ConvertHtmlToPlainText(converted);

      var buffer = Encoding.UTF8.GetBytes(plainString);
      Marshal.WriteInt32(outPlainLen, buffer.Length);
      IntPtr ptr = Marshal.AllocHGlobal(buffer.Length + 1);
      Marshal.Copy(buffer, 0, ptr, buffer.Length);

      return ptr;
    }

    public int GetMdbMailAttachmentDataSize(long msgId, int index) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return 0;
      }
      return attachments[index].Size;
    }

    /// <summary>
    /// Get the approximate attachmentsize.
    /// </summary>
    /// <param name="msgId">Message ID</param>
    /// <param name="index">index in the attachment.</param>
    /// <returns>Approximate attachment size</returns>
    public int GetMdbMailAttachmentEstimateSize(long msgId, int index) {
      // A size-over attachment reports at least one byte more than its stored size: size 100 with
      // source 50 gives 101, and size 100 with source 500 gives 500. Otherwise the stored size
      // wins when positive, then the source size, then 0.
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        return 0;
      }
      var attachment = attachments[index];
      int size = attachment.Size;
      int sourceSize = attachment.SourceSize;
      if (attachment.IsSizeOver)
      {
        return Math.Max(sourceSize, size + 1);
      }
      else if (size > 0)
      {
        return size;
      }
      else if(sourceSize > 0)
      {
        return sourceSize;
      }
      else
      {
        return 0;
      }
    }

    /// <summary>
    /// Reads the attachment bytes with a blocking wait. If reading fails, the error is logged,
    /// length 0 is written and Zero returned. On success the buffer has exactly the data length,
    /// with no extra byte, and is recorded in AttachmentDataList.
    /// </summary>
    public IntPtr GetMdbMailAttachmentData(long msgId, int index, IntPtr outAttachDataLen) {
      AttachmentList attachments = GetAttachmentsWithData(msgId);
      if (attachments == null || index < 0 || index >= attachments.Count() || attachments[index] == null) {
        Marshal.WriteInt32(outAttachDataLen, 0);
        return IntPtr.Zero;
      }

      IAttachment attachment = attachments[index];
      byte[] buffer;
      try {
        buffer = GetResult(() => attachment.GetBytes());
      }
      catch (Exception e) {
        Logging.Logging.Error(TAG, $"Cannot read attachment at {index}", e);
        Marshal.WriteInt32(outAttachDataLen, 0);
        return IntPtr.Zero;
      }


      int len = buffer.Length;
      Marshal.WriteInt32(outAttachDataLen, len);

      IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * len);
      Marshal.Copy(buffer, 0, ptr, len);

      _receiptMessageHolder.AttachmentDataList.Add(ptr);
      return ptr;
    }

    public int GetMdbMailIsBodyReceived(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return 0;
      }
      if (!message.IsBodyReceived) {
        return 0;
      }
      return 1;
    }

    public int GetMdbMailIsRemovedFromServer(long msgId) {
      IMessage message = GetMessage(msgId);
      if (message == null) {
        return 0;
      }
      if (!message.IsRemoved) {
        return 0;
      }
      return 1;
    }

    public int GetAttachmentReceiveMaxSize() {
      return 10485760;
    }

    /// <summary>
    /// Returns the same fixed limit for every media type. The argument is not read.
    /// </summary>
    public int GetSettingAttachReceiveMaxSizeByMediaType(int mediaType) {
      return 10485760;
    }

    public int GetInlineAttachmentReceiveSourceMaxSize() {
      return INLINE_ATTACHMENT_RECEIVE_SOURCE_MAX_SIZE;
    }
    public const int INLINE_ATTACHMENT_RECEIVE_SOURCE_MAX_SIZE = 209920;

    public int GetSettingAttachReceiveSourceMaxSizeByMediaType() {
      return ATTACHMENT_RECEIVE_SOURCE_MAX_SIZE;
    }
    public const int ATTACHMENT_RECEIVE_SOURCE_MAX_SIZE = 13631488;

    /// <summary>
    /// The platform service builds the digest string. It is returned as Shift_JIS bytes, and its
    /// length is written without a terminator. The buffer replaces Context.MD5.
    /// </summary>
    public IntPtr MakeMD5Digest(IntPtr key, int keySize, IntPtr data, int dataSize, IntPtr outHashLen) {
      var platformMImapService = DependencyManager.Instance.Container.Resolve<IPlatformMImapService>();
      var s = platformMImapService.MakeMD5Digest(key, keySize, data, dataSize);

      byte[] bytes = Encoding.GetEncoding("Shift_JIS").GetBytes(s);
      Context.MD5 = Marshal.AllocHGlobal(Marshal.SystemDefaultCharSize * (bytes.Length + 1));
      Marshal.Copy(bytes, 0, Context.MD5, bytes.Length);
      Marshal.Copy(new[] { bytes.Length }, 0, outHashLen, 1);

      return Context.MD5;
    }

    public bool GetAutoAttachRcv() {
      return true;
    }

    /// <summary>
    /// Fixed value handed to native code, alongside GetAutoAttachRcv, which always returns true.
    /// </summary>
    public int GetAutoAttachRcvLimitSize() {
      return 2804;
    }

    public int GetIndication() {
      return -1;
    }

    /// <summary>
    /// Returns 2 when the settings ask for headers only and 0 otherwise. The settings are read with
    /// a blocking wait on each call.
    /// </summary>
    public int GetReceivingMethod() {
      var setting = GetResult(() => DataStore.GetSettingsDataAsync());
      return setting.IsReceiveOnlyHeader ? 2 : 0;
    }

    /// <summary>
    /// Native flags are ints, and any nonzero value counts as true.
    /// </summary>
    public static bool ConvertToBool(int flag) {
      return (flag != 0);
    }

    /// <summary>
    /// A zero pointer returns null rather than an empty array. len must not be negative.
    /// </summary>
    public static byte[] ConvertToBytes(IntPtr pnt, int len) {
      if (pnt != IntPtr.Zero) {
        byte[] bytes = new byte[len];
        Marshal.Copy(pnt, bytes, 0, len);
        return bytes;
      }
      else {
        return null;
      }
    }

    /// <summary>
    /// Same charset rule as GetString, but a zero pointer returns null instead of failing.
    /// </summary>
    public static string? ConvertToString(IntPtr pnt, int len, int charset = (int)MDB_CHARSET.UTF8) {
      if (pnt != IntPtr.Zero) {
        byte[] bytes = new byte[len];
        Marshal.Copy(pnt, bytes, 0, len);

        if (charset == (int)MDB_CHARSET.SHIFTJIS) {
          return CharsetConvertor.ConvertToUTF8FromSJIS(bytes, CharsetConvertor.CharSet.UTF8);
        }

        return Encoding.UTF8.GetString(bytes, 0, len);
      }
      else {
        return null;
      }
    }

    /// <summary>
    /// A zero pointer or zero length returns an empty array. An ISO-2022-JP source is decoded as
    /// Shift_JIS. For example, ISO2022JP to UTF8 becomes Encoding.Convert from shift_jis to UTF-8.
    /// Shift_JIS to UTF-8 goes through CharsetConvertor. Every other pair uses Encoding.Convert
    /// directly.
    /// </summary>
    public static byte[] ConvertToBytesWithEncoding(IntPtr ptr, int len, MDB_CHARSET srcCharset, MDB_CHARSET dstCharset) {
      if (ptr == IntPtr.Zero || len == 0) {
        return new byte[0];
      }

      var srcEncoding = ConvertMdbCharsetToEncoding(srcCharset);
      var dstEncoding = ConvertMdbCharsetToEncoding(dstCharset);

      var byteString = new byte[len];
      Marshal.Copy(ptr, byteString, 0, len);

      if (srcCharset.Equals(MDB_CHARSET.ISO2022JP)) {
        srcEncoding = ConvertMdbCharsetToEncoding(MDB_CHARSET.SHIFTJIS);
      }
      else if (srcCharset.Equals(MDB_CHARSET.SHIFTJIS) && dstCharset.Equals(MDB_CHARSET.UTF8)) {
        //Shift-JISをUTF-8に変換する時は特殊文字を考慮する
        string convertedString = CharsetConvertor.ConvertToUTF8FromSJIS(byteString, CharsetConvertor.CharSet.UTF8);
        return Encoding.UTF8.GetBytes(convertedString);
      }

      return Encoding.Convert(srcEncoding, dstEncoding, byteString);
    }

    /// <summary>
    /// The address is set only when its pointer is non-zero and its length positive. The display
    /// name also needs a non-empty decoded value. The builder runs even when neither is set, so an
    /// empty From still gives an address object.
    /// </summary>
    public static IAddress ConvertToAddress(MdbImAddress address, AddressType type) {
      var builder = new MailAddressBuilder();
      builder.AddressType(type);

      if (address.Address != IntPtr.Zero && address.AddressLen > 0) {

        var addr = ConvertToString(address.Address, address.AddressLen, address.AddressCharset);
        builder.Address(addr);
      }
      if (address.NickName != IntPtr.Zero && address.NickNameLen > 0) {

        var name = ConvertToString(address.NickName, address.NickNameLen, address.NickNameCharset);
        if (!string.IsNullOrEmpty(name)) {
          builder.DisplayName(name);
        }
      }

      return builder.Build();
    }


    /// <summary>
    /// Makes a private copy of a native buffer. Size 0 with a zero pointer stays Zero. Size 0 with
    /// a non-zero pointer gives a one-byte block, so a field that is present but empty keeps a
    /// non-zero pointer. Otherwise exactly size bytes are copied.
    /// </summary>
    public static IntPtr CopyArea(IntPtr from, int size) {
      if (size == 0) {
        if (from == IntPtr.Zero) {
          return IntPtr.Zero;
        }
        return Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)));
      }

      byte[] buf = new byte[size];
      Marshal.Copy(from, buf, 0, size);
      IntPtr to = Marshal.AllocHGlobal(size);
      Marshal.Copy(buf, 0, to, size);
      return to;
    }

    /// <summary>
    /// Allocates one byte more than len and sets that last byte to zero, so the result is usable as
    /// a C string: 3 data bytes give a 4-byte block.
    /// </summary>
    public static IntPtr ConvertFromBytes(byte[] pnt, int len) {
      IntPtr p = Marshal.AllocHGlobal(len + 1);
      Marshal.Copy(pnt, 0, p, len);
      Marshal.WriteByte(p, len, 0);
      return p;
    }

    public static IntPtr ToIntPtr(string s) {
      if (s == null) {
        return IntPtr.Zero;
      }
      byte[] bytes = Encoding.UTF8.GetBytes(s);
      return ConvertFromBytes(bytes, bytes.Length);
    }

    /// <summary>
    /// A null string returns Zero and leaves the length untouched. Otherwise the written length is
    /// the UTF-8 byte count without the trailing zero.
    /// </summary>
    public static IntPtr ToIntPtr(string s, IntPtr outLength) {
      if (s == null) {
        return IntPtr.Zero;
      }
      byte[] bytes = Encoding.UTF8.GetBytes(s);
      Marshal.WriteInt32(outLength, bytes.Length);
      return ConvertFromBytes(bytes, bytes.Length);
    }

    /// <summary>
    /// Also returns the length, so GetMdbMailBody can cache the pointer and replay its length on
    /// later calls.
    /// </summary>
    public static Tuple<IntPtr, int> ToIntPtr2(string s, IntPtr outLength) {
      if (s == null) {
        return Tuple.Create(IntPtr.Zero, 0);
      }
      byte[] bytes = Encoding.UTF8.GetBytes(s);
      Marshal.WriteInt32(outLength, bytes.Length);
      return Tuple.Create(ConvertFromBytes(bytes, bytes.Length), bytes.Length);
    }

    /// <summary>
    /// Gives native code a freeable one-byte block, whose content is not set, plus a length of 0 to
    /// stand for an empty value.
    /// </summary>
    public static IntPtr AllocDummyPtr(IntPtr outLength) {
      IntPtr ptr = Marshal.AllocHGlobal(1);
      Marshal.WriteInt32(outLength, 0);
      return ptr;
    }

    /// <summary>
    /// Set by the native callbacks further down and read by whoever runs the session. They are not
    /// reset between sessions.
    /// </summary>
    public bool IsAttachmentOverCount { get; set; }
    public bool IsInvalidAddressExists { get; set; }
    public bool IsInvalidFieldExists { get; set; }

    public Action<string>? OnVMessageEncode;
    /// <summary>
    /// VMessage computing - once by C++ and once by C#
    /// </summary>
    /// <param name="data">Encoded data</param>
    /// <param name="length">Encoded data size</param>
    /// <returns>not-decided return value</returns>
    public int WriteVMessage(IntPtr data, int length) {
      // The data is decoded as UTF-8 and passed to the handler, or null if the pointer is zero.
      // The return value is always 0.
      string? outsideDes = ConvertToString(data, length);
      OnVMessageEncode?.Invoke(outsideDes);
      return 0;
    }

    /// <summary>
    /// Get message by message id.
    /// </summary>
    /// <param name="msgId">Message ID.</param>
    /// <returns></returns>
    private IMessage GetMessage(long msgId) {
      // Only UseCacheForBackup caches IMessage objects, and only found ones. A missing id is
      // queried again on every call.
      if (_dbCacheOption == DBCacheOption.UseCacheForBackup) {
        if (_messageCacheForBackup.TryGetValue(msgId, out IMessage m)) {
          return m;
        }
      }

      var message = DataStore.GetMessageRx(new[] { msgId }, null).ToEnumerable().ToList().FirstOrDefault();

      if (_dbCacheOption == DBCacheOption.UseCacheForBackup && message != null) {
        _messageCacheForBackup[msgId] = message;
      }

      return message;
    }

    /// <summary>
    /// Sent and Draft map to the out box, Received to the in box, and any other kind to RB. A
    /// missing message also reports the in box.
    /// </summary>
    public int GetMdbMailArea(long msgId) {
      var message = GetMessage(msgId);
      if (message != null) {
        switch (message.MessageKind) {
        case MessageKind.Sent:
        case MessageKind.Draft:
          return MDB_AREA_OB;
        case MessageKind.Received:
          return MDB_AREA_IB;
        default:
          return MDB_AREA_RB;
        }
      }
      return MDB_AREA_IB;
    }

    /// <summary>
    /// return a Media Type about attachment
    /// </summary>
    /// <param name="msgId">message id</param>
    /// <param name="index">attachment index</param>
    /// <returns></returns>
    public int GetMdbMailAttachmentMediaTypeByMsgId(long msgId, int index) {
      // Attachment media type for native code. A missing message gives unknown (0), while an index
      // at or past the attachment count gives error (-1). MIME types are compared by
      // case-insensitive prefix under the current culture.
      var message = GetMessage(msgId);
      if (message != null) {
        if (index < message.Attachment.Count()) {
          //  Don't use substring to check.
          //  Reject "Video-file.zip" and other strange values.
          var attachmentType = message.Attachment[index].MimeType;
          if (attachmentType.StartsWith("video/", StringComparison.CurrentCultureIgnoreCase)) {
            return JNI_MEDIATYPE_VIDEO;
          }
          else if (attachmentType.StartsWith("audio/", StringComparison.CurrentCultureIgnoreCase)) {
            return JNI_MEDIATYPE_AUDIO;
          }
          else {
            return JNI_MEDIATYPE_UNKNOWN;
          }
        }
        else {
          return JNI_MEDIATYPE_ERROR;
        }
      }
      else {
        return JNI_MEDIATYPE_UNKNOWN;
      }
    }

    /// <summary>
    /// Get attachment type by pair of deviceName and deviceNameLen
    /// </summary>
    /// <param name="deviceName"></param>
    /// <param name="deviceNameLen"></param>
    /// <returns></returns>
    public int GetMdbMailAttachmentMediaTypeByDeviceName(IntPtr deviceName, int deviceNameLen)
    {
        // The path is decoded as UTF-8. An empty path, or one matching no stored attachment, gives
        // error. After that, only a video or audio prefix changes the result from unknown.
        string? url = ConvertToString(deviceName, deviceNameLen);
        if (string.IsNullOrEmpty(url))
        {
            return JNI_MEDIATYPE_ERROR;
        }

        IAttachment attachment = GetResult(() => DataStore.GetAttachmentByUrlAsync(Account, url));
        if (attachment == null) {
          return JNI_MEDIATYPE_ERROR;
        }

        //  Detect media type.
        string attachmentType = attachment.MimeType;
        int res = JNI_MEDIATYPE_UNKNOWN;
        if (attachmentType.StartsWith("video/", StringComparison.CurrentCultureIgnoreCase)) {
            res = JNI_MEDIATYPE_VIDEO;
        }
        else if (attachmentType.StartsWith("audio/", StringComparison.CurrentCultureIgnoreCase)) {
            res = JNI_MEDIATYPE_AUDIO;
        }
        return res;
    }

    public bool GetMdbMailIsRead(long msgId)
    {
        var message = GetMessage(msgId);
        return message != null && message.Read;
    }



    /// <summary>
    /// The stored date is in Unix milliseconds and is read in local time through the current
    /// culture's calendar. These date getters return true whenever the message exists. If the
    /// culture info is null, nothing is written, but true is still returned.
    /// </summary>
    public bool GetMdbMailWeekDay(long msgId, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        DateTime date = UNIX_EPOCH.AddMilliseconds(message.Date).ToLocalTime();
        DateTimeFormatInfo dateFormatInfo = DateTimeFormatInfo.CurrentInfo;
        if (dateFormatInfo != null) {
          int weekDay = dateFormatInfo.Calendar.GetDayOfWeek(date).ToInt();
          Marshal.Copy(new int[] { weekDay }, 0, outPtr, 1);
        }
        return true;
      }

      return false;
    }

    public bool GetMdbMailDay(long msgId, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        DateTime date = UNIX_EPOCH.AddMilliseconds(message.Date).ToLocalTime();
        DateTimeFormatInfo dateFormatInfo = DateTimeFormatInfo.CurrentInfo;
        if (dateFormatInfo != null) {
          int day = dateFormatInfo.Calendar.GetDayOfMonth(date);
          Marshal.Copy(new int[] { day }, 0, outPtr, 1);
        }
        return true;
      }

      return false;
    }

    public bool GetMdbMailMonth(long msgId, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        DateTime date = UNIX_EPOCH.AddMilliseconds(message.Date).ToLocalTime();
        DateTimeFormatInfo dateFormatInfo = DateTimeFormatInfo.CurrentInfo;
        if (dateFormatInfo != null) {
          // One is subtracted so the month is zero-based, matching the +1 that GetDate applies to
          // native months.
          int month = dateFormatInfo.Calendar.GetMonth(date) - 1;
          Marshal.Copy(new int[] { month }, 0, outPtr, 1);
        }
        return true;
      }

      return false;
    }

    public bool GetMdbMailYear(long msgId, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        DateTime date = UNIX_EPOCH.AddMilliseconds(message.Date).ToLocalTime();
        DateTimeFormatInfo dateFormatInfo = DateTimeFormatInfo.CurrentInfo;
        if (dateFormatInfo != null) {
          int year = dateFormatInfo.Calendar.GetYear(date);
          Marshal.Copy(new int[] { year }, 0, outPtr, 1);
        }
        return true;
      }

      return false;
    }

    public bool GetMdbMailHour(long msgId, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        DateTime date = UNIX_EPOCH.AddMilliseconds(message.Date).ToLocalTime();
        DateTimeFormatInfo dateFormatInfo = DateTimeFormatInfo.CurrentInfo;
        if (dateFormatInfo != null) {
          int hour = dateFormatInfo.Calendar.GetHour(date);
          Marshal.Copy(new int[] { hour }, 0, outPtr, 1);
        }
        return true;
      }

      return false;
    }

    public bool GetMdbMailMinute(long msgId, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        DateTime date = UNIX_EPOCH.AddMilliseconds(message.Date).ToLocalTime();
        DateTimeFormatInfo dateFormatInfo = DateTimeFormatInfo.CurrentInfo;
        if (dateFormatInfo != null) {
          int minute = dateFormatInfo.Calendar.GetMinute(date);
          Marshal.Copy(new int[] { minute }, 0, outPtr, 1);
        }
        return true;
      }

      return false;
    }

    public bool GetMdbMailSecond(long msgId, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        DateTime date = UNIX_EPOCH.AddMilliseconds(message.Date).ToLocalTime();
        DateTimeFormatInfo dateFormatInfo = DateTimeFormatInfo.CurrentInfo;
        if (dateFormatInfo != null) {
          int second = dateFormatInfo.Calendar.GetSecond(date);
          Marshal.Copy(new int[] { second }, 0, outPtr, 1);
        }
        return true;
      }

      return false;
    }

    public IntPtr GetMdbMailReplyToAddrSpec(long msgId, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        // A message without Reply-To returns an empty string, which is a one-byte buffer holding
        // just the zero, with length 0. A missing message returns the placeholder.
        return ToIntPtr(message.ReplyTo?.Address ?? "", outPtr);
      }
      return AllocDummyPtr(outPtr);
    }
    /// <summary>
    /// A null display name returns Zero without writing a length. This getter reads message.From
    /// without a null check.
    /// </summary>
    public IntPtr GetMdbMailFromName(long msgId, IntPtr outPtr) {
      IMessage message = GetMessage(msgId);
      if (message != null) {
        if (message.From.DisplayName == null) {
          return IntPtr.Zero;
        }
        return ToIntPtr(message.From.DisplayName, outPtr);
      }
      else {
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// An index at or beyond the To count returns Zero, and a null display name also returns Zero
    /// through ToIntPtr.
    /// </summary>
    public IntPtr GetMdbMailToName(long msgId, int index, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        if (message.To.Count() <= index) {
          return IntPtr.Zero;
        }
        return ToIntPtr(message.To[index].DisplayName, outPtr);
      }
      else {
        return IntPtr.Zero;
      }
    }
    public IntPtr GetMdbMailCcName(long msgId, int index, IntPtr outPtr) {
      var message = GetMessage(msgId);
      if (message != null) {
        if (message.Cc.Count() <= index) {
          return IntPtr.Zero;
        }
        return ToIntPtr(message.Cc[index].DisplayName, outPtr);
      }
      else {
        return IntPtr.Zero;
      }
    }

    /// <summary>
    /// Returns whether the body broken in DRARINIX mobile apps format
    /// If true, you can't display a body as it is because body data has "&=&=%%%%,,,,"
    /// </summary>
    /// <param name="msgId">message id</param>
    /// <returns>whether the body broken in DRARINIX mobile apps format</returns>
    public bool IsSwfMail(long msgId) {
      return false;
    }

    /// <summary>
    /// Release memory allocation used in IMAP
    /// </summary>
    /// <param name="ptr">IMAP's memory</param>
    public void ReleaseMemory(IntPtr ptr) {
      // For pointers from Marshal.AllocHGlobal. A zero pointer is ignored.
      if(ptr != IntPtr.Zero) {
        Marshal.FreeHGlobal(ptr);
      }
    }

    /// <summary>
    /// True only for a normal, not inline, attachment that has a positive size and is not
    /// size-over. An index at or past the count gives false.
    /// </summary>
    public bool IsNormalAttachmentDataExisting(long msgId, int index) {
      var message = GetMessage(msgId);
      if (message != null) {
        if (message.Attachment.Count() <= index) {
          return false;
        }
        IAttachment attachment = message.Attachment[index];
        return attachment.Type == AttachmentType.Normal
            && !attachment.IsSizeOver
            && attachment.Size > 0;
      }
      else {
        return false;
      }
    }

    /// <summary>
    /// Returns the standard-time UTC offset in minutes with the sign reversed: UTC+9 is 32400
    /// seconds and gives -540. BaseUtcOffset leaves out daylight saving.
    /// </summary>
    public int GetTimeZoneOffset() {
      return -(int)TimeZoneInfo.Local.BaseUtcOffset.TotalSeconds / 60;
    }

    public void SetAttachmentOverCount() {
      IsAttachmentOverCount = true;
    }

    public void SetInvalidAddressExist() {
      IsInvalidAddressExists = true;
    }

    /// <summary>
    /// Copies the argument, so unlike the two setters above this one can also clear its flag.
    /// </summary>
    public void SetInvalidField(IntPtr mailObj, bool inValid) {
      IsInvalidFieldExists = inValid;
    }

    public void AppendBcc(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress b = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset);
      m.AddBccAddress(b);
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    public void AppendBccFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset,
                    IntPtr nickName, int nickNameLen, int nickNameCharset) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MdbImAddress b = new MdbImAddress(addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
      m.AddBccAddress(b);
      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Check whether the address adequate.
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="length">the length of the address</param>
    /// <returns>Whether adequate length</returns>
    public bool IsValidAddress(IntPtr address, int length) {
      // The address is decoded as UTF-8 and checked with the validator for MIMAP accounts. Only an
      // Ok result counts as valid.
      var addressValidater = AddressValidatorFactory.Instance.Get(ProtocolType.MIMAP);
      string convertAddress = GetString(address, length);
      return addressValidater.ValidateAddress(convertAddress) == AddressValidatedResult.Ok;
    }

    /// <summary>
    /// MImapBody is copied out of the message, so it has to be assigned back to m.Body before the
    /// struct is written to native memory.
    /// </summary>
    public void SetBodyType(IntPtr mailObj, bool isHtml) {
      MImapMessage m = GetMImapMessage(mailObj);

      MImapBody b = m.Body;
      b.IsHtml = isHtml;
      m.Body = b;

      Marshal.StructureToPtr(m, mailObj, false);
    }
    public void SetBrokenTail(IntPtr receiptMailObj, bool isBrokenTail) {
      MImapMessage m = GetMImapMessage(receiptMailObj);

      MImapBody b = m.Body;
      b.IsBrokenTail = isBrokenTail;
      m.Body = b;

      Marshal.StructureToPtr(m, receiptMailObj, false);
    }

    /// <summary>
    /// Replaces only the text and its charset. Location, encoding and flags set earlier stay as
    /// they were.
    /// </summary>
    public void SetBody(IntPtr mailObj, IntPtr text, int textLen, int charset) {
      MImapMessage m = GetMImapMessage(mailObj);

      MImapBody b = m.Body;
      b.Text = CopyArea(text, textLen);
      b.TextLen = textLen;
      b.Charset = charset;

      m.Body = b;

      Marshal.StructureToPtr(m, mailObj, false);
    }


    /// <summary>
    /// Builds messages from VMessage data in which the body arrives complete. The read flag is
    /// taken from IsSeen, and each attachment's data is saved to a temporary file. Entries are
    /// added to the list the caller passed in.
    /// </summary>
    public class MImapVMessageMessageCreater : MImap.MImapReceiveMessageCreater {
      private IList<TemporaryAttachmentData> _tempAttachmentDataList { get; set; }
      public MImapVMessageMessageCreater(MImap mimap, IList<TemporaryAttachmentData> tempAttacmentDataList) : base(mimap) {
        _tempAttachmentDataList = tempAttacmentDataList;
      }
      public override IMessageBuilder CreateMessageInternal(MImapMessage src, IAccount account, IFolder folder) {
        IMessageBuilder builder = base.CreateMessageInternal(src, account, folder);
        builder.Read(src.IsSeen);
        return builder;
      }

      /// <summary>
      /// Unlike the base class, it sets the body text and marks the body received. For HTML, a
      /// stripped plain-text copy is also stored as HtmlInnerText.
      /// </summary>
      public override void CreateReceiptBody(IMessageBuilder builder, MImapMessage src) {
        base.CreateReceiptBody(builder, src);
        var bodyData = MImap.ConvertToString(src.Body.Text, src.Body.TextLen, src.Body.Charset);
        builder.BodyData(bodyData);
        if (!string.IsNullOrEmpty(bodyData))
        {
          if (src.Body.IsHtml)
          {
              var stripedHtml = MessageBodyUtility.StripHtmlBody(bodyData);
              builder.HtmlInnerText(DependencyManager.Instance.Container.Resolve<IHtmlUtil>().ConvertHtmlToPlainText(stripedHtml));
          }
        }
        builder.IsBodyReceived(true);
      }

      /// <summary>
      /// Walks one joined data buffer: each attachment starts where the previous one ended. With
      /// sizes 100 and 250, the first starts at offset 0 and the second at 100, for 350 bytes in
      /// total. One temporary entry is added per attachment, even when no file was written.
      /// </summary>
      public override void CreateAttachment(IMessageBuilder builder, MImapMessage src)
      {
          IntPtr currentAttachmentDataPointer = src.AttachmentData;

          int attachmentDataTotalSize = 0;
          for (int i = 0; i < src.AttachmentNum; ++i)
          {
              MImapAttachment receiveAttachment = src.Attachments[i];
              CreateAttachmentOne(builder, receiveAttachment);

              int attachmentSize = (int)receiveAttachment.RealSize;
              var tempAttachmentData = CreateTemporaryAttachmentFile(currentAttachmentDataPointer, attachmentSize);
              attachmentDataTotalSize += attachmentSize;
              /**
               * Update current pointer
               * Remarks: Currently not used subsequently, but pointers for the next attachment data are updated.
               */
              currentAttachmentDataPointer += attachmentSize;

              _tempAttachmentDataList.Add(tempAttachmentData);
          }
      }

      /// <summary>
      /// Writes a file only for a non-zero pointer and a positive size. Otherwise it returns the
      /// default entry with no path. Both the stream open and the write block until they finish.
      /// </summary>
      internal TemporaryAttachmentData CreateTemporaryAttachmentFile(IntPtr currentAttachmentDataPointer, int attachmentRealSize)
      {
          TemporaryAttachmentData tempAttachmentData = new TemporaryAttachmentData();
          if (currentAttachmentDataPointer != IntPtr.Zero && attachmentRealSize > 0) {
              // テンポラリファイルへのパスを取得する
              string tempAttachmentPath = BelriVo.Core.Protocol.MImapFileOperation.GenerateAttachmentCacheFilePath();

              // 添付データを取得して添付データ用ファイルへ書き出し
              byte[] attachmentData = new byte[attachmentRealSize];
              System.Runtime.InteropServices.Marshal.Copy(currentAttachmentDataPointer, attachmentData, 0, attachmentData.Length);
              using (Stream stream = LocalStorage.GetWritableStreamWithAbsolutePathAsync(tempAttachmentPath).Result) {
                  Wait(() => stream.WriteAsync(attachmentData, 0, attachmentData.Length));
                  tempAttachmentData.Result = TemporaryAttachmentData.ResultType.Success;
                  tempAttachmentData.TempAttachmentPath = tempAttachmentPath;
              }
          }

          return tempAttachmentData;
      }
    }

    /// <summary>
    /// Turns a native MImapMessage struct into a stored-message builder. The virtual steps let
    /// subclasses change how body and attachments are filled in.
    /// </summary>
    public class MImapReceiveMessageCreater : IMImapMessageCreater {
      protected MImap _mimap { get; set; }
      public MImapReceiveMessageCreater(MImap mimap) {
        _mimap = mimap;
      }

      public IMessage CreateMessage(MImapMessage src, IAccount account, IFolder folder) {
        return CreateMessageInternal(src, account, folder).Build();
      }

      /// <summary>
      /// Order matters: message defaults first, then header, body, attachments, and finally folder
      /// and user. A later step can override what an earlier one set.
      /// </summary>
      public virtual IMessageBuilder CreateMessageInternal(MImapMessage src, IAccount account, IFolder folder) {
        IMessageBuilder builder = new CommonDataStore().GetMessageBuilder(account);
        CreateReceiptMesage(builder, src.RemoteUid, src.IsRemote, src.IsFreeMail);
        CreateReceiptHeader(builder, src);
        CreateReceiptBody(builder, src);
        CreateAttachment(builder, src);
        builder.FolderId(folder.FolderId);
        builder.UserId(account.ReceiveUserName);

        return builder;
      }

      public IMessage CreateEditedMessage(MImapMessage src, IAccount account, IFolder folder, VMessageBoxTypeResult vMessageBoxTypeResult) {
        return CreateEditedMessageInternal(src, account, folder, vMessageBoxTypeResult).Build();
      }

      /// <summary>
      /// edit mail editer
      /// </summary>
      /// <param name="src"></param>
      /// <param name="account"></param>
      /// <param name="folder"></param>
      /// <returns></returns>
      public virtual IMessageBuilder CreateEditedMessageInternal(MImapMessage src, IAccount account, IFolder folder, VMessageBoxTypeResult vMessageBoxTypeResult) {
        // Creates an edited message from data coming in through a message box. Such a message is
        // marked read, and its kind depends on the target folder. The folder rule comes after the
        // free-mail rule, so a free-mail message in the Sent folder ends up as Sent. A Normal
        // folder uses vMessageBoxTypeResult to choose between Sent and Draft.
        IMessageBuilder builder = new CommonDataStore().GetMessageBuilder(account);

        builder.Status(MessageStatus.None)
            .MessageType(MessageType.Normal)
            .Flag(false)
            .Protected(false)
            .Read(true)
            .Uid(src.RemoteUid);

        if (src.IsRemote) {
          builder.MessageType(MessageType.FreeMailOriginal);
        }

        if (src.IsFreeMail) {
          builder.MessageKind(MessageKind.FreeMail);
        }

        // メールを管理してる画面ではなく、MessageBoxからのInの場合は処理必要
        switch (folder.FolderType) {
        case FolderType.Sent:
          builder.MessageKind(MessageKind.Sent);
          break;
        case FolderType.Outbox:
          builder.MessageKind(MessageKind.Draft);
          break;
        case FolderType.Normal:
          switch (vMessageBoxTypeResult) {
          case VMessageBoxTypeResult.SentBox:
            builder.MessageKind(MessageKind.Sent);
            break;
          case VMessageBoxTypeResult.OutBox:
            builder.MessageKind(MessageKind.Draft);
            break;
          default:
            break;
          }
          break;
        default:
          break;
        }

        CreateReceiptHeader(builder, src);

        // Set from as user's address if src.from is empty.
        if (src.From.Address == IntPtr.Zero || src.From.AddressLen == 0) {
          if (!string.IsNullOrEmpty(account.MailAddress)) {
            MailAddressBuilder fromBuilder = new MailAddressBuilder();
            fromBuilder.Address(account.MailAddress);
            fromBuilder.AddressType(AddressType.From);
            builder.From(fromBuilder.Build());
          }
        }

        // 編集の時にmailBodyをこのObjectに登録
        CreateReceiptBody(builder, src);
        CreateAttachment(builder, src);
        builder.FolderId(folder.FolderId);
        builder.UserId(account.ReceiveUserName);
        return builder;
      }

      /// <summary>
      /// Fills in body metadata but not the text itself, and marks the body as not received.
      /// Subclasses that have the text override this.
      /// </summary>
      public virtual void CreateReceiptBody(IMessageBuilder builder, MImapMessage src) {
        builder.Charset(ConvertMdbCharsetToCharset((MDB_CHARSET)src.Body.Charset));
        builder.BodyLocation(ConvertToBytes(src.Body.Location, src.Body.LocationLen));
        builder.ContentType(src.Body.IsHtml ? ContentType.Html : ContentType.Plain);
        builder.BodySize((int)src.Body.SourceSize);
        builder.BodyEncoding(TransferEncodingUtil.ToTransferEncoding(src.Body.Encoding));
        builder.IsBodyBroken(src.IsBroken);
        builder.IsBodyBrokenTail(src.Body.IsBrokenTail);
        builder.IsBodyReceived(false);
      }

      /// <summary>
      /// From is always set, even when empty. Reply-To is set only when its pointer is non-zero and
      /// its length positive. The subject is decoded with its own charset, and the date comes from
      /// GetDate.
      /// </summary>
      public void CreateReceiptHeader(IMessageBuilder builder, MImapMessage src) {
        builder.From(ConvertToAddress(src.From, AddressType.From));
        if (src.ReplyTo.Address != IntPtr.Zero) {
          if (src.ReplyTo.AddressLen > 0) {
            builder.ReplyTo(ConvertToAddress(src.ReplyTo, AddressType.ReplyTo));
          }
        }

        for (int i = 0; i < src.ToAddressNum; i++) {
          builder.AddTo(ConvertToAddress(src.ToAddresses[i], AddressType.To));
        }

        for (int i = 0; i < src.CcAddressNum; i++) {
          builder.AddCc(ConvertToAddress(src.CcAddresses[i], AddressType.Cc));
        }

        for (int i = 0; i < src.BccAddressNum; i++) {
          builder.AddBcc(ConvertToAddress(src.BccAddresses[i], AddressType.Bcc));
        }
        builder.Subject(ConvertToString(src.Subject, src.SubjectLen, src.SubjectCharset));
        builder.Date(_mimap.GetDate(src));
      }

      /// <summary>
      /// MImap側のデータをManageMail共通データに変換
      /// </summary>
      public void CreateReceiptMesage(IMessageBuilder builder, long uid, bool isRemote, bool isFreeMail) {
        // Defaults for a received message. The remote and free-mail flags then override the type
        // and kind.
        builder.Status(MessageStatus.None)
            .MessageType(MessageType.Normal)
            .MessageKind(MessageKind.Received)
            .Flag(false)
            .Protected(false)
            .Read(false)
            .Uid(uid);

        // type
        if (isRemote) {
          builder.MessageType(MessageType.FreeMailOriginal);
        }

        if (isFreeMail) {
          builder.MessageKind(MessageKind.FreeMail);
        }
      }

      /// <summary>
      /// Create an attachment.
      /// </summary>
      /// <param name="messageBuilder">Message builder</param>
      /// <param name="attachment">Attachment</param>
      internal void CreateAttachmentOne(IMessageBuilder messageBuilder, MImapAttachment attachment) {
        // ToMediaType and ToMediaSubType throw ArgumentException for out-of-range numbers, which
        // stops the message build. A native in-data flag makes the attachment inline. Size-over
        // and received flags always start false.
        AttachmentBuilder builder = new AttachmentBuilder();
        string mimeType = _mimap.ToMimeType(MediaTypeUtil.ToMediaType(attachment.Type), MediaSubTypeUtil.ToMediaSubType(attachment.SubType));

        builder
            .Size((int)attachment.RealSize)
            .SourceSize((int)attachment.SourceSize)
            .IsSizeOver(false)
            .IsReceived(false)
            .Type(attachment.IsInData ? AttachmentType.Inline : AttachmentType.Normal)
            .StorageType(StorageType.Internal)
            .MimeType(mimeType)
            .Location(ConvertToBytes(attachment.Location, attachment.LocationLen))
            .Encoding(attachment.Encoding);

        if (attachment.Name != IntPtr.Zero) {
          string? fileName = _mimap.GetString(attachment.Name, attachment.NameLen, attachment.NameCharset);
          fileName = DecodeFileName(fileName);
          builder.FileName(fileName);
        }

        if (attachment.ContentId != IntPtr.Zero) {
          builder.ContentId(_mimap.GetString(attachment.ContentId, attachment.ContentIdLen));
        }

        messageBuilder.AddAttachment(builder.Build());
      }

      /// <summary>
      /// ファイル名のデコードを行う
      /// </summary>
      /// <param name="fileName">デコード前のファイル名</param>
      /// <returns>デコード後のファイル名</returns>
      public string? DecodeFileName(string? fileName)
      {
          // Handles two encoded forms. A name with exactly two apostrophes is read as
          // charset'language'percent-encoded value: "UTF-8''report%20v2.txt" becomes "report
          // v2.txt". Otherwise, the first Base64 encoded word found replaces the whole name. Any
          // decoding error keeps the original name.
          if(string.IsNullOrEmpty(fileName))
          {
              return fileName;
          }
          string result = fileName;
          //部位情報からファイル名を抜き出す
          string[] splits = result.Split('\'');
          // A plain name that happens to contain two apostrophes, such as "a'b'c", also enters
          // this branch. The lookup of an encoding named "a" then fails, and the original name is
          // kept.
          if (splits.Length == 3) {
            try
             {
              //先頭の文字コード部分を取り出す
              Encoding enc = Encoding.GetEncoding(splits[0]);
              //指定の文字コードで2番目のURLエンコードをデコードする
              result = System.Web.HttpUtility.UrlDecode(splits[2], enc);
            }
            catch (Exception e)
            {
              Logging.Logging.Error("MImapReceiveMessageCreater", "MImapReceiveMessageCreater.DecodeFileName() Failed to decode the UrlEncode filename." + e.Message, null);
              result = fileName;
            }
          } else {
            //  Need to support for BASE64.
            //  Use regex to get encoded strings.
            var encFilter = new Regex(@"(?:=\?)([^\?]+)(?:\?B\?)([^\?]*)(?:\?=)");
            MatchCollection matches = encFilter.Matches(result);
            if (matches.Count > 0) {
              try {
                string encName = matches[0].Groups[1].Value;                //  DRARINIX_SHIFT_JIS-WIN
                byte[] encValue = System.Convert.FromBase64String(matches[0].Groups[2].Value);     //  BASE64 to byte[]
                result = Encoding.GetEncoding(encName).GetString(encValue);
              } catch (Exception e) {
                Logging.Logging.Error("MImapReceiveMessageCreater", "MImapReceiveMessageCreater.DecodeFileName() Failed to decode the Base64Encode filename." + e.Message, null);
                result = fileName;
              }
            }
          }
            return result;
      }

      /// <summary>
      /// The base version records metadata only, not attachment data. MImapVMessageMessageCreater
      /// overrides it to also save the data.
      /// </summary>
      public virtual void CreateAttachment(IMessageBuilder builder, MImapMessage src) {
        for (int i = 0; i < src.AttachmentNum; i++) {
          MImapAttachment attachment = src.Attachments[i];
          CreateAttachmentOne(builder, attachment);
        }
      }
    }
    #endregion
  }
}
