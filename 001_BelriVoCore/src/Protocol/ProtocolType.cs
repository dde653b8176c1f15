namespace BelriVo.Core.Protocol {
	/// <summary>
	/// NULL is 0, the default value of this enum.
	/// </summary>
	public enum ProtocolType {
		NULL,
		MIMAP,
		IMAP_SMTP,
		POP3_SMTP,
		EXCHANGE,
		MMS,
		SMS,
		ARCHIVED,
		X_MITHRAS,
		X_MITHRAS_TEMP,
		IMAP = IMAP_SMTP
	}
}
