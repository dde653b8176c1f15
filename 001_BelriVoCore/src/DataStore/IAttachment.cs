using System;
using System.IO;
using System.Threading.Tasks;
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Attachment of a message or of the composer. Size and SourceSize are in bytes and are int, so
    /// they stop at about 2 GB.
    /// </summary>
    public interface IAttachment
    {
        /// <summary>
        /// 添付ファイルリソースへのURL
        /// </summary>
        string Url { get; }

        /// <summary>
        /// 添付ファイルのサイズ（単位 : byte）
        /// </summary>
        int Size { get; }

        /// <summary>
        /// ソースサイズ(圧縮前サイズ)
        /// </summary>
        int SourceSize { get; }

        /// <summary>
        /// ファイル名
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// 添付ファイルの種別
        /// </summary>
        AttachmentType Type { get; }

        /// <summary>
        /// Content-ID that inline attachments use to refer to the part.
        /// </summary>
        string ContentId { get; }

        /// <summary>
        /// 添付ファイルのエンコード情報
        /// </summary>
        int Encoding { get; }

        /// <summary>
        /// 添付ファイルサイズオーバー
        /// </summary>
        bool IsSizeOver { get; }

        /// <summary>
        /// 受信完了しているか
        /// </summary>
        bool IsReceived { get; }

        /// <summary>
        /// Mineタイプ
        /// </summary>
        string MimeType { get; }

        /// <summary>
        /// 格納先が内部なのか外部なのか
        /// </summary>
        StorageType StorageType { get; }

        /// <summary>
        /// ロケーション
        /// </summary>
        byte[] Location { get; }

        /// <summary>
        /// 読み込みストリームの取得
        /// </summary>
        Task<Stream> GetReadableStreamAsync();

        /// <summary>
        /// 添付ファイル.DataStore用データを作成する
        /// </summary>
        AttachmentData ToAttachmentData();
    }
}
