/*
 * Queries a host's REST service for modules that can be referenced. ListReferenceable lists them
 * for an eSpace key and an app key, and GetReferenceDetails fetches one by its key. Both build an
 * HTTPS URL from the login info's host name and the service path, send an authenticated GET
 * synchronously through the injected client and deserialize the JSON body, optionally asking for
 * signatures to be expanded. An empty key or a cancelled token short-circuits to an empty result.
 * Non-success status codes are turned into the exception from Utils.GetResponseException, which is
 * traced and rethrown.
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

	public class ReferencesAPIRESTClient : IReferencesAPI
	{
		private readonly string serviceStudioServicePath = ProviderAPIConstants.ServiceStudioServicesPath;
		private readonly string referencesUrlSuffix = ProviderAPIConstants.ReferencesUrlSuffix;
		
		private TimeSpan requestTimeout;
		private readonly IHttpClient httpClient;

		public ReferencesAPIRESTClient(TimeSpan requestTimeout, IHttpClient httpClient)
		{
			this.requestTimeout = requestTimeout;
			this.httpClient = httpClient;
		}

		public IEnumerable<ReferenceableModule> ListReferenceable(ILoginInfoBase loginInfo, string eSpaceKey, string appKey, bool embedSignature, CancellationToken cancellationToken)
		{
			// Set only once a response arrives, so early returns and failures before that point
			// log an empty Stop message.
			string logMessage = "";
            try
            {
                TraceSource.TraceEvent(TraceEventType.Start);
                // This check is inside the try, so an early empty result still produces a Start
                // and Stop trace pair.
                if (eSpaceKey.IsNullOrEmpty() || cancellationToken.IsCancellationRequested)
                    return Array.Empty<ReferenceableModule>();

                var eSpacePath = ProviderAPIConstants.ESpacesUrlSuffix + '/' + eSpaceKey;
                // Unlike eSpaceKey, appKey is not checked; a null appKey concatenates as empty,
                // leaving this segment ending in a slash.
                var appPath = RestAPIConstants.ApplicationsUrlSuffix + '/' + appKey;
                var includesSignatureQueryString = RestAPIConstants.PropertiesToExpandSignatureProperty;

                // The two branches differ only in the trailing signature-expansion argument.
                var url = embedSignature ? Utils.BuildUrl(Uri.UriSchemeHttps, RetrieveHost(loginInfo), serviceStudioServicePath, referencesUrlSuffix, eSpacePath, appPath, includesSignatureQueryString) : Utils.BuildUrl(Uri.UriSchemeHttps, RetrieveHost(loginInfo), serviceStudioServicePath, referencesUrlSuffix, eSpacePath, appPath);

                // The cancellation token is not passed here, so cancellation is only observed
                // before the request is sent and after it returns.
                var requestParameters = new AuthenticatedHttpRequestParameters(url, loginInfo, null, requestTimeout); // list references timeout can have the default value
                var result = httpClient.Get(requestParameters).Sync();

                // A result that arrives after cancellation is dropped in favor of an empty
                // sequence, never null.
                if (cancellationToken.IsCancellationRequested)
                    return Array.Empty<ReferenceableModule>();

                var response = result.Content.ReadAsStringSync();
                // Written regardless of status, so the Stop trace carries the status code for
                // failed responses too.
                logMessage = $"ListReferenceable completed successfully with HttpStatusCode {result.StatusCode}";

                if (result.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<IEnumerable<ReferenceableModule>>(response, new NestedJsonPathConverter());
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
                TraceSource.TraceEvent(TraceEventType.Stop, 0, logMessage);
            }
        }

        /// <summary>
        /// Returns null instead of an empty collection when the key is empty or the token is
        /// cancelled.
        /// </summary>
        public ReferenceableModule GetReferenceDetails(ILoginInfoBase loginInfo, string referencedKey, bool embedSignature, CancellationToken cancellationToken)
        {
			string logMessage = "";
            try
            {
                TraceSource.TraceEvent(TraceEventType.Start);
                if (referencedKey.IsNullOrEmpty() || cancellationToken.IsCancellationRequested)
                    return null;

                var includesSignatureQueryString = RestAPIConstants.PropertiesToExpandSignatureProperty;
                // Here the key is appended directly to the references suffix, with no eSpace or
                // application segment.
                var referedPath = referencesUrlSuffix + '/' + referencedKey;

                var url = embedSignature ? Utils.BuildUrl(Uri.UriSchemeHttps, RetrieveHost(loginInfo), serviceStudioServicePath, referedPath, includesSignatureQueryString) : Utils.BuildUrl(Uri.UriSchemeHttps, RetrieveHost(loginInfo), serviceStudioServicePath, referedPath);
                var requestParameters = new AuthenticatedHttpRequestParameters(url, loginInfo, null, requestTimeout); // get reference timeout can have the default value
                var result = httpClient.Get(requestParameters).Sync();

                if (cancellationToken.IsCancellationRequested)
                    return null;

                var response = result.Content.ReadAsStringSync();
                logMessage = $"GetReferenceDetails completed successfully with HttpStatusCode {result.StatusCode}";
                if (result.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<ReferenceableModule>(response, new NestedJsonPathConverter());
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
                TraceSource.TraceEvent(TraceEventType.Stop, 0, logMessage);
            }
        }

		#region Private Members
		private static readonly TraceSource TraceSource = new TraceSource(nameof(ReferencesAPIRESTClient));

		/// <summary>
		/// Both public methods take the host from here, so a login info without HostInfo throws
		/// inside the try before any request is built.
		/// </summary>
		private string RetrieveHost(ILoginInfoBase loginInfoBase)
		{
			return loginInfoBase.HostInfo.HostName;
		}
		#endregion
	}
}
