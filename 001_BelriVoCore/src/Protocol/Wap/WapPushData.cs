/*
 * Pulls a numeric UID out of a WAP push payload. The bytes go through the supplied parser, and a
 * UID is returned only for a notification-ind message whose transaction ID starts with ten
 * characters that parse to a number from 1 to 0xFFFFFFFF. Any other case returns null.
 */
namespace BelriVo.Core.Protocol.Wap
{
    /// <summary>
    /// WAPPUSHパースデータ
    /// </summary>
    public static class WapPushAnalyzer
    {
        private const int UidLength = 10;

        private const long MinUid = 1;

        private const long MaxUid = 0xFFFFFFFF;

        // m-notification-ind
        private const byte MmsNotificationInd = 0x82;

        public static long? ExtractSignalUid(WapPushData data, System.Func<byte[], WspBodyData> parser)
        {
            if (data.Data == null) { return null; }

            // WAP-PUSHの中からWSPタイプにパースしてく。
            var wsp = parser(data.Data);

            // MMSシグナルの条件：0x82（Notification.ind）のメッセージタイプ
            if (wsp.MessageType != MmsNotificationInd) { return null; }

            var transactionId = wsp.TransactionId;

            if (transactionId == null || transactionId.Length < UidLength) { return null; }

            // Only the first ten characters count; a transaction ID of "0000000042xyz" yields 42.
            if (!long.TryParse(transactionId.Substring(0, UidLength), out var sigUid)) {return null;}

            if (sigUid < MinUid || MaxUid < sigUid) {return null;}

            return sigUid;
        }
    }

    /// <summary>
    /// WAPPUSHパースデータ
    /// </summary>
    public class WapPushData
    {
        public byte[] Data { get; set; }
    }
}
