using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.UpdateNotification.ResponseModels;
using BelriVo.Core.Common.UpdateNotification.Utility;
using BelriVo.Core.DataStore;
using Newtonsoft.Json;

namespace BelriVo.Core.Common.UpdateNotification.Network
{
    /// <summary>
    /// Fetches the update data files from the update server. A file that can't be fetched or read
    /// gives null.
    /// </summary>
    public class UpdateNotificationClient : IUpdateNotificationClient
    {
        static readonly HttpClient Http = new HttpClient();
        readonly IUpdateNotificationUtility _utility = new UpdateNotificationUtility();
        string _baseUrl;

        public async Task InitializeAsync(CommonDataStore commonDataStore)
        {
            _baseUrl = await _utility.GetUpdateInformationBehavior().GetBaseUrlAsync(commonDataStore);
        }

        public async Task<IResponseJsonInformationObject> RequestInfomationAsync(CancellationToken cancellationToken)
        {
            return await RequestAsync<ResponseJsonInformationObject>(AbstractUpdateInformationBehavior.CommonInformationPath, cancellationToken);
        }

        public async Task<IResponseJsonInformationForEachDeviceObject> RequestInfomationForEachDeviceAsync(CancellationToken cancellationToken)
        {
            var path = AbstractUpdateInformationBehavior.InformationPathForEachDevice
                .Replace("{model}", _utility.GetModelHashValue())
                .Replace("{version}", _utility.GetVersionCode());
            return await RequestAsync<ResponseJsonInformationForEachDeviceObject>(path, cancellationToken);
        }

        async Task<T> RequestAsync<T>(string path, CancellationToken cancellationToken) where T : class
        {
            try
            {
                var json = await Http.GetStringAsync(new Uri(new Uri(_baseUrl), path), cancellationToken);
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (HttpRequestException e)
            {
                Logging.Logging.Error(CommonUpdateNotificationConstants.LogTag, path, e);
                return null;
            }
            catch (JsonException e)
            {
                Logging.Logging.Error(CommonUpdateNotificationConstants.LogTag, path, e);
                return null;
            }
        }
    }
}
