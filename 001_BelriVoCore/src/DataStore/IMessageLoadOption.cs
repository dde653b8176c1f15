using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メール取得オプション
    /// </summary>
    public interface IMessageLoadOption
    {

        /// <summary>
        /// 本文を読み込むかどうか
        /// </summary>
        bool LoadBodyData { get; }

        /// <summary>
        /// DBにあるメールモデルを最小のオブジェクトで再生成するかどうか
        /// </summary>
        bool MinimumLoad { get; }

        /// <summary>
        /// Turns the option into its plain data form.
        /// </summary>
        MessageLoadOptionData ToMessageLoadOptionData();
    }

}
