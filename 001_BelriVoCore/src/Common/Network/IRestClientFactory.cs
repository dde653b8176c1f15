using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;

namespace BelriVo.Core.Common.Network
{
    /// <summary>
    ///     Rest request start event.
    /// </summary>
    public delegate void RequestStart(object sender, RequestStartEventArgs args);

    /// <summary>
    ///     Rest request end event.
    /// </summary>
    public delegate void RequestEnd(object sender, RequestEndEventArgs args);

    /// <summary>
    /// Builds REST requests that share a base URL, default parameters, format, user agent and
    /// timeout. OnRequestStart and OnRequestEnd wrap each request.
    /// </summary>
    public interface IRestClientFactory
    {
        /// <summary>
        /// Default parameters of requests
        /// </summary>
        IList<Parameter> DefaultParameters { get; }

        /// <summary>
        /// Base url for requests.
        /// </summary>
        Uri BaseUrl { get; set; }

        /// <summary>
        /// Request body format. (Default application/json)
        /// </summary>
        DataFormat RequestFormat { get; set; }

        /// <summary>
        /// User agent.
        /// </summary>
        /// <value>The user agent.</value>
        string UserAgent { get; set; }

        /// <summary>
        /// Timeout.
        /// </summary>
        int Timeout { get; set; }

        /// <summary>
        /// Calls before REST request.
        /// </summary>
        event RequestStart OnRequestStart;

        /// <summary>
        /// Calls after REST request.
        /// </summary>
        event RequestEnd OnRequestEnd;

        /// <summary>
        ///     Get synchronously.
        /// </summary>
        /// <returns>The sync.</returns>
        /// <param name="requestData">REST request body</param>
        /// <param name="parameters">Query parameters</param>
        /// <param name="headers">Header parameters</param>
        /// <param name="urlSegments">URL segment parameter</param>
        IRestResponse GetSync(
            object requestData,
            Dictionary<string, object> parameters = null,
            Dictionary<string, string> headers = null,
            Dictionary<string, string> urlSegments = null);

        /// <summary>
        ///     Get asynchronously.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="requestData">REST request body</param>
        /// <param name="parameters">Query parameters</param>
        /// <param name="headers">Header parameters</param>
        /// <param name="urlSegments">URL segment parameter</param>
        /// <param name="cancellationToken">Cancel sending REST request</param>
        Task<IRestResponse> GetAsync(
            object requestData,
            Dictionary<string, object> parameters = null,
            Dictionary<string, string> headers = null,
            Dictionary<string, string> urlSegments = null,
            CancellationToken cancellationToken = default(CancellationToken));
    }
}
