/*
 * Performs one synchronous, authenticated HTTPS GET against a host taken from the login info and
 * turns the JSON reply into T. Get builds the URL from BaseUrl, path and the caller's parameter,
 * then blocks on the injected IHttpClient. It either deserializes a success body or throws the
 * exception Utils builds from the response. Cancellation is checked before the request and again
 * after it returns, and yields default(T) instead of throwing; subclasses fix T and may override
 * GetHostName.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.RESTUtils;

namespace BridaNia.Communication.RESTServices;

using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

public abstract class CommonAPIRESTClient<T> {
    readonly TraceSource traceLogger;
    protected TimeSpan requestTimeout;
    protected string BaseUrl = "ide/rest/";
    string path = "ide/";
    protected readonly IHttpClient httpClient;

    public CommonAPIRESTClient(TimeSpan requestTimeout, TraceSource logger, IHttpClient httpClient) {
        this.requestTimeout = requestTimeout;
        this.traceLogger = logger;
        this.httpClient = httpClient;
    }

    public T Get(ILoginInfoBase loginInfo, string param, CancellationToken cancellationToken = default) {
        if(cancellationToken.IsCancellationRequested) {
            return default(T);
        }

        // Makes sure the parameter starts with a slash: "42" becomes "/42", while "/42" is left as
        // is, before it is appended to path.
        if(!param.StartsWith("/")) {
            param = "/" + param;
        }

        // Built without the parameter and used only for the Start and Stop trace lines, so both
        // lines name the same base address.
        var dbg_url = Utils.BuildUrl(Uri.UriSchemeHttps, GetHostName(loginInfo), BaseUrl, path);
        traceLogger.TraceEvent(TraceEventType.Start, 0, "Retrieving API DTOs from {0}", dbg_url);

        try {
            string url = Utils.BuildUrl(Uri.UriSchemeHttps, GetHostName(loginInfo), BaseUrl, path + param);
            var httpRequestParameters =
                new AuthenticatedHttpRequestParameters(url, loginInfo, timeout: requestTimeout, useCookies: true,
                    cancellationToken: cancellationToken);
            var task = httpClient.Get(httpRequestParameters);
            HttpResponseMessage result = task.Sync();

            // A cancel that arrives while the request is in flight still returns default(T) here
            // without reading the body; the finally block logs Stop either way.
            if(cancellationToken.IsCancellationRequested) {
                traceLogger.TraceData(TraceEventType.Information, 0, TraceCode.CancelRequested);
                return default(T);
            }

            string jsonString = result.Content.ReadAsStringSync();
            traceLogger.TraceEvent(TraceEventType.Verbose, 0, "JSON Response Status: {0}",
                result.StatusCode);

            if(result.IsSuccessStatusCode) {
                return JsonConvert.DeserializeObject<T>(jsonString,
                    new NestedJsonPathConverter());
            }

            throw Utils.GetResponseException(result);
        } catch(Exception e) {
            traceLogger.TraceData(TraceEventType.Error, 0, e);
            throw;
        } finally {
            traceLogger.TraceEvent(TraceEventType.Stop, 0, "Done retrieving API DTOs from {0}", dbg_url);
        }
    }
    
    public virtual string GetHostName(ILoginInfoBase loginInfo) {
        return loginInfo.HostInfo.HostName;
    }
}
