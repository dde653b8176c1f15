namespace BelriVo.Core {
	/// <summary>
	/// Stored by name, so renaming a member breaks reading existing rows.
	/// </summary>
	public enum AccountSecureSocketOptions
	{
		// NOTE: DBモデルを読み返す際に Enum.Parse を使って
		//       Enum 値に変換しているので Enum の名前を変える際は要注意。
		Auto,
		None,
		SslOnConnect,
		StartTls,
		StartTlsWhenAvailable,
		// The product's fixed choice (the IMAP form, the carrier's migration with its SMTP port 587): SSL/TLS as the port
		// asks, on connect for 993/465, STARTTLS on the others.
		SSL = Auto,
	}
}
