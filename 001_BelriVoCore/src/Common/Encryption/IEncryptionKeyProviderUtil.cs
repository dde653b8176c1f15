using System;

namespace BelriVo.Core.Common.Encryption
{
    /// <summary>
    /// Keyストアから暗号化キーを取得するUtilのインタフェースクラス
    /// </summary>
    public interface IEncryptionKeyProviderUtil
    {
        /// <summary>
        /// 再取得を要求する
        /// </summary>
        void SetNeedRetryLoadEncryptionKey();

        /// <summary>
        /// 再取得が必要かどうか
        /// </summary>
        bool NeedRetryLoadEncryptionKey();

        /// <summary>
        /// アカウント復元を必要とするかどうか
        /// </summary>
        bool NeedRecoverAccount(Exception e);
    }
}
