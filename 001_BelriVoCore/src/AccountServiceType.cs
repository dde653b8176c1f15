/*
 * Lists the service kinds an account can have; the members from Drarinix onward are aliases, each
 * set equal to an earlier name, so they add no new values.
 */
namespace BelriVo.Core {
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
		Debug,
		/// <summary>
		/// Enum.Parse of any alias gives the shared value: "Drarinix", "MImap", "Mimap" and
		/// "DRARINIX" all give Drarinix_MImap, which is 5.
		/// </summary>
		Drarinix = Drarinix_MImap,
		CbAo63 = Drarinix_Imap,
		Mobile = Drarinix_Imap,
		DrarinixMailOnly = Drarinix_MImap,
		AddressPortable = Drarinix_AddressPortable,
		ImapDrarinix = Drarinix_Imap,
		DrarinixMail = Drarinix_AddressPortable,
		MImap = Drarinix_MImap,
		Mimap = Drarinix_MImap,
		DocomoIMAP = Drarinix_Imap,
		Generic = Drarinix_Imap,
		Int4TDocomo = DocomoMail,
		DRARINIX = Drarinix_MImap,
	}
}
