using System;
namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールのステータス
    /// </summary>
    [Flags]
    public enum MessageStatus
    {
        /// <summary>
        /// 通常
        /// </summary>
        NORMAL = 0,
        /// <summary>
        /// 返信
        /// </summary>
        REPLY = 1,
        /// <summary>
        /// 転送
        /// </summary>
        FORWARD = 2,
        None = NORMAL,
        AnsweredMail = REPLY,
        ForwardMail = FORWARD,
    }
}
