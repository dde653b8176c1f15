namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールの添付ファイルの種別
    /// </summary>
    public enum AttachmentType
    {
		/// <summary>
		/// 通常
		/// </summary>
		NORMAL,

		/// <summary>
		/// インライン
		/// </summary>
		INLINE,
		Normal = NORMAL,
		Inline = INLINE,
    }
}
