using System;
using System.Net;
using System.Threading.Tasks;
using DRARINIX.ImapProvisioning.Models;
using RestSharp;

namespace DRARINIX.ImapProvisioning
{
    /// <summary>
    /// Imap 設定 API クライアント: posts to the paths of <see cref="ServerConfiguration.Current"/>
    /// and maps each answer to a <see cref="ResponseCode"/>. A JSON answer carries its own result code;
    /// any other 200 answer is a page the user has to sign in on (<see cref="ResponseCode.Ok"/>).
    /// </summary>
    public class ProvisioningClient : IProvisioningClient
    {
        private readonly IRestClientFactory _restClientFactory;

        public ProvisioningClient(IRestClientFactory restClientFactory = null)
        {
            _restClientFactory = restClientFactory;
        }

        public Task<ProvisioningResponse<SettingResponse>> ExecutePostMailUseSettingAsync(string telNo)
        {
            return PostAsync<SettingResponse>(ServerConfiguration.UseSettingPath, new RequestBase { TelNo = telNo });
        }

        public Task<ProvisioningResponse<SettingResponse>> ExecuteGetMailUseSettingAsync(string url)
        {
            return GetAsync<SettingResponse>(url);
        }

        public Task<ProvisioningResponse<CombiSetResponse>> ExecutePostCombiSetAsync(string telNo, string combiTelNo)
        {
            return PostAsync<CombiSetResponse>(ServerConfiguration.SetCombinationPath, new CombiSettingRequest { TelNo = telNo, CombiTelNo = combiTelNo });
        }

        public Task<ProvisioningResponse<CombiSetResponse>> ExecuteGetCombiSetAsync(string url)
        {
            return GetAsync<CombiSetResponse>(url);
        }

        public Task<ProvisioningResponse<CombiUnsetResponse>> ExecutePostCombiUnsetAsync(string telNo, string combiTelNo)
        {
            return PostAsync<CombiUnsetResponse>(ServerConfiguration.UnsetCombinationPath, new CombiSettingRequest { TelNo = telNo, CombiTelNo = combiTelNo });
        }

        public Task<ProvisioningResponse<CombiUnsetResponse>> ExecuteGetCombiUnetAsync(string url)
        {
            return GetAsync<CombiUnsetResponse>(url);
        }

        private Task<ProvisioningResponse<T>> PostAsync<T>(string path, RequestBase body) where T : ResponseBase
        {
            var request = new RestRequest(path, Method.POST);
            request.AddParameter("application/json", JsonConvertHelper.Serialize(body), ParameterType.RequestBody);
            return ExecuteAsync<T>(ServerConfiguration.Current.BaseUri, request);
        }

        private Task<ProvisioningResponse<T>> GetAsync<T>(string url) where T : ResponseBase
        {
            return ExecuteAsync<T>(url, new RestRequest(Method.GET));
        }

        private async Task<ProvisioningResponse<T>> ExecuteAsync<T>(string baseUrl, RestRequest request) where T : ResponseBase
        {
            var result = new ProvisioningResponse<T> { ResponseCode = ResponseCode.Other };
            try
            {
                var client = _restClientFactory?.CreateRestClient() ?? new RestClient();
                client.BaseUrl = new Uri(baseUrl);
                client.UserAgent = ServerConfiguration.Current.GenerateUserAgent();
                var response = await client.ExecuteAsync(request);

                result.ContentType = response.ContentType;
                result.RawContent = response.Content;
                result.ErrorException = response.ErrorException;
                if (response.ResponseStatus != ResponseStatus.Completed)
                {
                    return result;
                }
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    result.ResponseCode = ResponseCodeHelper.FromHttpStatusCode((int)response.StatusCode);
                    return result;
                }

                result.Response = WebResponseParser.Parse<T>(response.Content ?? "");
                if (result.Response != null)
                {
                    result.ResponseCode = ResponseCodeHelper.FromJsonCode(result.Response.ResultCode);
                }
                else
                {
                    result.ResponseCode = ResponseCode.Ok;
                    result.IsPseudoAuthenticationRequired = true;
                    result.AuthBaseUrl = (response.ResponseUri ?? client.BaseUrl).ToString();
                }
            }
            catch (Exception e)
            {
                result.ErrorException = e;
            }
            return result;
        }
    }
}
