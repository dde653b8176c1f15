/*
 * Read-only account settings. They cover identity, separate receive and send server details,
 * Exchange sync state, retention days, collapse flags and a phone number. ToAccountData produces
 * the database model.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Protocol;

namespace BelriVo.Core {
	/// <summary>
	/// The send and receive sides each carry their own address, port, AccountAuthenticationType,
	/// OAuth2 service type, AccountSecureSocketOptions, user name and password. This lets the two
	/// servers differ. In AccountSecureSocketOptions, SSL is an alias of Auto.
	/// </summary>
	public interface IAccount {
		int AccountId { get; }
		/// <summary>
		/// Goes with the protocol-specific behaviours that IAccountBehaviorResolver chooses for
		/// this account.
		/// </summary>
		ProtocolType ProtocolType { get; }
		string AccountName { get; }

		string MailAddress { get; }

		// 受信設定：パスワード
		string ReceivePassword { get; }

		// 受信設定：UserName
		string ReceiveUserName { get; }

		// 受信設定：ServerType
		AccountServiceType ServiceType { get; }

		// 送信設定：ServerAddress
		string SendServerAddress { get; }

		// 送信設定：ServerPort
		int SendPort { get; }

		// 送信設定：認証
		AccountAuthenticationType SendAuthentication { get; }

		// 送信設定：OAuthサービスタイプ
		string SendOAuth2ServiceType { get; }

		// 送信設定：暗号化方式
		AccountSecureSocketOptions SendSecurity { get; }

		// 送信設定：ユーザー名
		string SendUserName { get; }

		// 送信設定：パスワード
		string SendPassword { get; }

		// 受信設定：ServerAddress
		string ReceiveServerAddress { get; }

		// 受信設定：ServerPort
		int ReceivePort { get; }

		// 受信設定：認証
		AccountAuthenticationType ReceiveAuthentication { get; }

		// 受信設定：OAuthサービスタイプ
		string ReceiveOAuth2ServiceType { get; }

		// 受信設定：暗号化方式
		AccountSecureSocketOptions ReceiveSecurity { get; }

		// 受信設定：ポーリング時間（ms）
		long PollingInterval { get; }

		// 情報取得設定：フォルダ区切り文字
		string FolderDelimiter { get; }

		// Exchange用 プッシュアカウントID
		string PushAccountId { get; }

		// Exchange用 デバイスID
		string DeviceId { get; }

		// Exchange用 SyncKey
		string ExchangeSyncKey { get; }

		// Exchange用 PolicyKey
		string ExchangePolicyKey { get; }

		//Exchange用 フィルタータイプ
		int ExchangeFilterType { get; }

		// メール自動削除期間
		int RemovePeriodDays { get; }

		//メール一覧の折りたたみ(localbox)
		bool MainPageGroupCollapsed { get; }
		//メール一覧の折りたたみ(userFolder)
		bool UserFolderCollapsed { get; }

		// 携帯電話番号
		string TelNo { get; }

		// DBモデルへの変換
		AccountData ToAccountData();
	}
}
