namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// アドレス（ Address ） の種別を表す
    /// </summary>
    public enum AddressFormat
    {
        /// <summary>
        /// メールアドレス
        /// </summary>
        MAIL_ADDRESS,
        
        /// <summary>
        /// 電話番号
        /// </summary>
        TEL_NUMBER
    }
}
