namespace BelriVo.Core {
	/// <summary>
	/// Stored by name; renaming or removing a member breaks parsing of stored accounts.
	/// </summary>
	public enum AccountServiceType
	{
		// NOTE: DBモデルを読み返す際に Enum.Parse を使って
		//       Enum 値に変換しているので Enum の名前を変える際は要注意。
		Gmail,
		Drarinix_Imap,
		Drarinix_auone,
		Sonet,
		Uq,
		Drarinix_MImap,
		BelriVoMail,
		DocomoMail,
		AuImap,
		YahooMail,
		Drarinix_AddressPortable,
		Drarinix,
		CbAo63,
		Mobile,
		DrarinixMailOnly,
		Debug,
		AddressPortable = Drarinix_AddressPortable,
		ImapDrarinix = Drarinix_Imap,
		DrarinixMail = Drarinix_Imap,
		MImap = Drarinix_MImap,
		Mimap = Drarinix_MImap,
		DocomoIMAP = DocomoMail,
		Generic = Drarinix_Imap,
		Int4TDocomo = DocomoMail,
		DRARINIX = Drarinix,
	}
}
