/*
 * Request payloads keyed by phone number; through JsonConvertHelper they become tel_no and
 * combi_tel_no.
 */
namespace DRARINIX.ImapProvisioning.Models
{
    public class RequestBase
    {
        // 連携元ＵＩＤの携帯電話番号
        public string TelNo { get; set; }
    }

    public class CombiSettingRequest : RequestBase
    {
        // 連携先UIDの携帯電話番号
        public string CombiTelNo { get; set; }
    }
}
