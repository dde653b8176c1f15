/*
 * An update notice: id, version code, severity, Japanese and English text, a URL, a DateTimeOffset
 * expiry and a keep-notifying flag. It converts to UpdateInfoNotificationData.
 */
using BelriVo.Core.Data.Models.Data;
using System;

namespace BelriVo.Core.Common.DataStore {
	public interface IUpdateInfoNotification {
		int Id { get; }
		int VersionCode { get; }
		int Severity { get; }
		string MessageJp { get; }
		string MessageEn { get; }
		string Url { get; }
		DateTimeOffset Expires { get; }
		bool KeepNotifying { get; }

		UpdateInfoNotificationData ToUpdateInfoNotificationData();
	}
}
