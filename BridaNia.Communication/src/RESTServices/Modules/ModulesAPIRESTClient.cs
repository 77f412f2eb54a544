/*
 * Fetches module information from a host's REST service. It builds an HTTPS URL from the login
 * info's host name, sends an authenticated GET synchronously through the injected client and
 * deserializes the JSON body. A non-success status becomes the exception from
 * Utils.GetResponseException, which is traced and rethrown. Calls that enter the try block are
 * bracketed by Start and Stop events on one static TraceSource.
 */
using Newtonsoft.Json;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace BridaNia.Communication.RESTServices.Modules
{
	using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

	public class ModulesAPIRESTClient : IModuleAPI
	{
		private readonly IHttpClient httpClient;

		public ModulesAPIRESTClient(TimeSpan requestTimeout, IHttpClient httpClient)
		{
			this.requestTimeout = requestTimeout;
			this.httpClient = httpClient;			
		}

		public IEnumerable<RestModuleInfo> GetModules(ILoginInfoBase loginInfo, bool withAppInfo, bool withLastVersionInfo)
		{
            try
            {
                TraceSource.TraceEvent(TraceEventType.Start);
                string propertiesToExpandQueryString = "";
                if (withAppInfo || withLastVersionInfo)
                {
                    if(withAppInfo)
                    {
                        propertiesToExpandQueryString += RestAPIConstants.RestModuleAppInfoProperty;
                    }

                    if (withLastVersionInfo)
                    {
                        // When both flags are set, this yields the app-info property, the
                        // separator and then the last-version property. When only
                        // withLastVersionInfo is set, the string is still empty at this point,
                        // which is the case SuffixIfNotEmpty is used for.
                        propertiesToExpandQueryString = propertiesToExpandQueryString.SuffixIfNotEmpty(RestAPIConstants.PropertiesSeparator) + RestAPIConstants.RestModuleLastVersionInfoProperty;
                    }

                    // Turns the property list into a single name=value query parameter named by
                    // PropertiesToExpandParameter.
                    propertiesToExpandQueryString = propertiesToExpandQueryString.PrefixIfNotEmpty(RestAPIConstants.PropertiesToExpandParameter + '=');
                }

                var url = Utils.BuildUrl(Uri.UriSchemeHttps, RetrieveHost(loginInfo), serviceStudioServicePath, $"modules", propertiesToExpandQueryString);
                var requestParameters = new AuthenticatedHttpRequestParameters(url, loginInfo, null, requestTimeout); // get module's timeout can have the default value
                var result = httpClient.Get(requestParameters).Sync();

                // The body is read before the status check, so it is read for failed responses as
                // well, though it is only used on success.
                var response = result.Content.ReadAsStringSync();
                TraceSource.TraceEvent(TraceEventType.Verbose, 0, "GetModules succeeded with code {0}", result.StatusCode);

                if (result.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<IEnumerable<RestModuleInfo>>( response, new NestedJsonPathConverter());
                }
                else
                {
                    throw Utils.GetResponseException(result);
                }
            }
            catch (Exception e)
            {
                // Every failure, including the response exception thrown just above, is traced
                // here and rethrown unchanged; the finally block still emits Stop.
                TraceSource.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            finally
            {
                TraceSource.TraceEvent(TraceEventType.Stop);
            }
        }

		/// <summary>
		/// Looks up one module by its key. A cancelled token yields null rather than an exception,
		/// both before the request is sent and after it returns.
		/// </summary>
		public RestModuleInfo GetModuleByModuleKey(ILoginInfoBase loginInfo, string eSpaceKey, bool withAppInfo, CancellationToken cancellationToken)
		{
            // This check sits outside the try, so a call cancelled up front emits no trace events
            // at all.
            if (cancellationToken.IsCancellationRequested)
                return null;

            try
            {
                TraceSource.TraceEvent(TraceEventType.Start);

                var appInfoQueryParameter = withAppInfo ? RestAPIConstants.PropertiesToExpandAppInfo : "";

                var url = Utils.BuildUrl(Uri.UriSchemeHttps, RetrieveHost(loginInfo), serviceStudioServicePath, $"modules/moduleKey/{eSpaceKey}", appInfoQueryParameter);
                // Unlike in GetModules, the token is handed to the request parameters, so the HTTP
                // call itself can observe cancellation.
                var requestParameters = new AuthenticatedHttpRequestParameters(url, loginInfo, null, requestTimeout, cancellationToken: cancellationToken); // get module's timeout can have the default value
                var result = httpClient.Get(requestParameters).Sync();

                // The response is discarded if cancellation arrived while the request was running;
                // the finally block still logs its own Stop after this one.
                if (cancellationToken.IsCancellationRequested)
                {
                    TraceSource.TraceData(TraceEventType.Stop, 0, "GetModule operation was cancelled.");
                    return null;
                }

                var response = result.Content.ReadAsStringSync();

                OSTrace.Debug($"GetModule succeeded with code {result.StatusCode}");

                if (result.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<RestModuleInfo>(response, new NestedJsonPathConverter());
                }
                else
                {
                    throw Utils.GetResponseException(result);
                }
            }
            catch (Exception e)
            {
                TraceSource.TraceData(TraceEventType.Error, 0, e);
                throw;
            }
            finally
            {
                TraceSource.TraceEvent(TraceEventType.Stop);
            }
        }

        #region Private Members
        private static readonly TraceSource TraceSource = new TraceSource(nameof(ModulesAPIRESTClient));

        private string serviceStudioServicePath = ProviderAPIConstants.ServiceStudioServicesPath;
		private TimeSpan requestTimeout;
		
		private string RetrieveHost(ILoginInfoBase loginInfoBase)
		{
			return loginInfoBase.HostInfo.HostName;
		}
		#endregion
	}
}
