using System.Collections.Generic;

namespace BelriVo.Core.UI.Debug.Utility
{
    /// <summary>
    /// システム情報を出力するユーティリティメソッドのインターフェース。
    /// </summary>
    public interface IDebugSystemInfo
    {
        /// <summary>
        /// システム情報を指定された出力辞書に設定します。
        /// </summary>
        /// <param name="outDict">システム情報設定先辞書。</param>
        void GetSystemInfo(IDictionary<string, string> outDict);
    }
}
