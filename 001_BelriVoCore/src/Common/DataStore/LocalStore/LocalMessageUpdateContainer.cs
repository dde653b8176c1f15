/*
 * Wraps a MessageUpdateContainer behind IMessageUpdateContainer and returns the very same instance
 * on request, so nothing is copied or converted on the way through.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    /// <summary>
    /// Local implementation of IMessageUpdateContainer.
    /// </summary>
    public class LocalMessageUpdateContainer : IMessageUpdateContainer
    {
        private MessageUpdateContainer _messageUpdateContainer { get; }

        /// <summary>ローカル実装によるIMessageUpdateContainerのインスタンスを初期化します。
        /// </summary>
        /// <param name="messageUpdateContainer">メール情報を保持する<see cref="MessageUpdateContainer"/>のインスタンスを指定します。
        /// </param>
        public LocalMessageUpdateContainer(MessageUpdateContainer messageUpdateContainer) {
            _messageUpdateContainer = messageUpdateContainer;
        }

        /// <summary>メール情報を保持したクラスを取得します。
        /// </summary>
        /// <returns>メール情報を保持した<see cref="MessageUpdateContainer"/>のインスタンスを返します。
        /// </returns>
        public MessageUpdateContainer ToMessageUpdateContainer()
        {
            // Because the stored reference itself is returned, changes a caller makes to it are
            // seen by every other holder of this wrapper.
            return _messageUpdateContainer;
        }
    }
}
