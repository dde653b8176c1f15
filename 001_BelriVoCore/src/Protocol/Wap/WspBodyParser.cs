/*
 * Scans binary WSP header data for MMS header fields and fills a WspBodyData with the message
 * type, transaction ID, version, class, size and content location. Parse walks the bytes once. A
 * byte with the top bit set is a field code, and its value is read with ReadString or passed over
 * with SkipBytes; any other byte is skipped. Fields the result has no place for are still
 * consumed, so the scan lands on the next code.
 */
using System.IO;
using System.Text;

namespace BelriVo.Core.Protocol.Wap
{
    /// <summary>
    /// MMSボディパーサークラス
    /// </summary>
    public static class WspBodyParser
    {
        // MMSメッセージタイプ
        private const byte MESSAGE_TYPE = 0x0C;

        // トランザクションID
        private const byte TRANS_ID = 0x18;

        // MMS仕様バージョン
        private const byte MMS_VERSION = 0x0D;

        // メッセージクラス
        private const byte MESSAGE_CLASS = 0x0A;

        // メッセージサイズ
        private const byte MESSAGE_SIZE = 0x0E;

        // 有効期限
        private const byte EXPIRY = 0x08;

        // リモートコンテントロケーション
        private const byte CONTENT_LOCATION = 0x03;

        // from
        private const byte FROM = 0x09;

        // サブジェクト
        private const byte SUBJECT = 0x16;

        // 配信確認
        private const byte DELIVERY_REPORT = 0x06;

        // 保存
        private const byte STORED = 0x27;

        // 優先順位
        private const byte PRIORITY = 0x0F;

        // （料金課金情報）
        private const byte REPLY_CHARGING = 0x1c;

        // （料金課金情報締め切り時間）
        private const byte REPLY_CHARGING_DEADLINE = 0x1d;

        // （料金課金情報締め切りサイズ）
        private const byte REPLY_CHARGING_SIZE = 0x1f;

        // （料金課金情報ID）
        private const byte REPLY_CHARGING_ID = 0x1e;

        // 配信インジケータ
        private const byte DISTRIBUTION_INDICATOR = 0x31;

        // エレメントデスクリプタ
        private const byte ELEMENT_DESCRIPTOR = 0x32;

        // 推奨取得モード
        private const byte RECOMMENDED_RETRIEVAL_MODE = 0x34;

        // 推奨取得モードテキスト
        private const byte RECOMMENDED_RETRIEVAL_MODE_TEXT = 0x35;

        // アプリケーションID
        private const byte APPLIC_ID = 0x37;

        // 返信アプリケーションID
        private const byte REPLY_APPLIC_ID = 0x38;

        // 補助アプリケーション情報
        private const byte AUX_APPLIC_INFO = 0x39;

        // コンテンツクラス
        private const byte CONTENT_CLASS = 0x3a;

        // DRM定義コンテクスト
        private const byte DRM_CONTENT = 0x3b;

        // 置換ID
        private const byte REPLACE_ID = 0x3d;

        /// <summary>
        /// WSPパース
        /// </summary>
        /// <param name="data">WSPバイナリデータ</param>
        /// <returns>パースされたデータ</returns>
        public static WspBodyData Parse(byte[] data)
        {
            // Returned empty when data is null, so MessageType stays 0 and the strings stay null.
            var result = new WspBodyData();

            if (data == null)
            {
                return result;
            }

            using (var buffer = new MemoryStream(data))
            {
                while (true)
                {
                    // ReadByte returns -1 at the end of the data, which ends the scan.
                    var readChar = buffer.ReadByte();
                    if (readChar < 0)
                    {
                        break;
                    }

                    // Only bytes with the top bit set are treated as field codes, and the low
                    // seven bits select the field; for example 0x8C becomes 0x0C, MESSAGE_TYPE.
                    // Bytes without that bit are skipped one at a time.
                    if ((readChar & 0x80) != 0)
                    {
                        // A code with no case here, such as PRIORITY or STORED, consumes only the
                        // code byte. The bytes after it are scanned like any others.
                        switch (readChar & 0x7f)
                        {
                            case CONTENT_LOCATION:
                                {
                                    result.MmsContentLocation = ReadString(buffer);
                                    break;
                                }

                            case MESSAGE_TYPE:
                                {
                                    // The value is the next single byte, stored as it is.
                                    result.MessageType = (byte)buffer.ReadByte();
                                    break;
                                }

                            case TRANS_ID:
                                {
                                     // This is the string WapPushAnalyzer cuts its ten-character
                                     // UID from.
                                     result.TransactionId = ReadString(buffer);
                                    break;
                                }

                            case MMS_VERSION:
                                {
                                     // The top bit is cleared, then bits 4 to 6 give the major
                                     // version and bits 0 to 3 the minor. For example, 0x92
                                     // becomes 0x12, giving major 1 and minor 2.
                                     var value = buffer.ReadByte() & 0x7f;
                                     result.MmsMajorVersion = (value & 0x70) >> 4;
                                     result.MmsMinorVersion = (value & 0xf);
                                    break;
                                }

                            case MESSAGE_CLASS:
                                {
                                    result.MessageClass = (byte)buffer.ReadByte();
                                    break;
                                }

                            case MESSAGE_SIZE:
                                {
                                    // The byte after the code is stored in MessageSize and also
                                    // used as the number of following bytes to skip. For 0x8E 0x02
                                    // 0x12 0x34, MessageSize is 2 and both 0x12 and 0x34 are
                                    // skipped.
                                    result.MessageSize = buffer.ReadByte();
                                    SkipBytes(buffer, result.MessageSize);
                                    break;
                                }

                            case EXPIRY:
                                {
                                    // A one-byte length followed by that many value bytes, all
                                    // discarded.
                                    SkipBytes(buffer, buffer.ReadByte());
                                    break;
                                }

                            case SUBJECT:
                            case REPLY_CHARGING_ID:
                            case RECOMMENDED_RETRIEVAL_MODE_TEXT:
                            case APPLIC_ID:
                            case REPLY_APPLIC_ID:
                            case AUX_APPLIC_INFO:
                            case REPLACE_ID:
                                {
                                    // The value is read up to its terminating zero and discarded,
                                    // so the next header code is found.
                                    _ = ReadString(buffer);
                                    break;
                                }

                            case FROM:
                            case REPLY_CHARGING_DEADLINE:
                            case REPLY_CHARGING_SIZE:
                            case ELEMENT_DESCRIPTOR:
                                {
                                    // Same length-prefixed skip as EXPIRY.
                                    SkipBytes(buffer, buffer.ReadByte());
                                    break;
                                }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 文字列を読み込む
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <returns>文字列</returns>
        private static string ReadString(Stream stream)
        {
            // Collects bytes up to a zero terminator, widening each byte straight to a char. Bytes
            // above 0x7F therefore become characters in the U+0080 to U+00FF range rather than
            // decoded UTF-8 text.
            var buf = new StringBuilder();

            while (true)
            {
                var read = stream.ReadByte();
                if (read < 0)
                {
                    // Reaching the end of data before the terminator gives null, not the partial
                    // text, while a zero as the first byte gives an empty string.
                    return null;
                }

                if (read == 0)
                {
                    break;
                }
                buf.Append((char)read);
            }

            return buf.ToString();
        }

        /// <summary>
        /// 指定したバイト数分を捨てる
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <param name="count">読み飛ばすバイト数</param>
        private static void SkipBytes(Stream stream, int count)
        {
            // Reads one byte per step. A count of zero or less skips nothing, and reads past the
            // end just return -1.
            for (var i = 0; i < count; ++i)
            {
                _ = stream.ReadByte();
            }
        }
    }

    /// <summary>
    /// パースされたMMSデータ
    /// </summary>
    public class WspBodyData
    {
        /// <summary>
        /// メッセージタイプ
        /// </summary>
        public byte MessageType { get; set; }

        /// <summary>
        /// Null when no TRANS_ID field was found, or when its string reached the end of data
        /// without a zero byte.
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// 主バージョン
        /// </summary>
        public int MmsMajorVersion { get; set; }

        /// <summary>
        /// 副バージョン
        /// </summary>
        public int MmsMinorVersion { get; set; }

        public byte MessageClass { get; set; }

        /// <summary>
        /// Holds the length byte that follows the MESSAGE_SIZE code, not a size decoded from the
        /// bytes after it.
        /// </summary>
        public int MessageSize { get; set; }

        public string MmsContentLocation { get; set; }
    }
}
