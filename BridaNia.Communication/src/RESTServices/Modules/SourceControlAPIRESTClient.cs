/*
 * Wraps two authenticated HTTPS GET calls to the source-control service: downloading one module
 * version as raw bytes, and listing a module's versions as deserialized objects. Each method
 * builds its URL from the login's host name and the shared service path. It sends the request
 * through the injected HTTP client with the configured timeout, blocks for the reply and reads the
 * body before checking the status. A non-success status becomes the exception built by
 * Utils.GetResponseException. Every exception is traced at Error level and rethrown, and the
 * finally block always traces a Stop event carrying the log message.
 */
using Newtonsoft.Json;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.Communication.RESTServices.DTO;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BridaNia.Communication.RESTServices.Modules
{
	using IHttpClient = BridaNia.Communication.Identity.Identity.IHttpClient;

	public class SourceControlAPIRESTClient : ISourceControlAPI
	{
		private readonly string serviceStudioServicePath = ProviderAPIConstants.ServiceStudioServicesPath;
		/// <summary>
		/// Assigned only in the constructor and applied unchanged to every request from this
		/// instance.
		/// </summary>
		private TimeSpan requestTimeout;
		private readonly IHttpClient httpClient;

		public SourceControlAPIRESTClient(TimeSpan requestTimeout, IHttpClient httpClient)
		{
			this.requestTimeout = requestTimeout;
			this.httpClient = httpClient;
		}

		public byte[] Download(ILoginInfoBase loginInfo, string eSpaceKey, int versionToDownload)
		{
			// Stays empty if the request or the body read throws, so the Stop event then carries
			// an empty message.
			string logMessage = "";
			try
			{
				TraceSource.TraceEvent(TraceEventType.Start);

				// The key goes into the path without escaping and the query is built into the path
				// segment; every download includes the module files.
				var url = Utils.BuildUrl(Uri.UriSchemeHttps, RetrieveHost(loginInfo), serviceStudioServicePath, "versions/download/ESpace" + '/' + eSpaceKey + "?versionId=" + versionToDownload.ToString() + "&includeModuleFiles=True");
				var requestParameters = new AuthenticatedHttpRequestParameters(url, loginInfo, null, requestTimeout);
				var result = httpClient.Get(requestParameters).Sync();
				// Blocks on the async byte read; the whole package is held in memory as a single
				// array.
				var response = result.Content.ReadAsByteArrayAsync().Result;

		        // Set before the status check, so failures are also logged as completed
		        // successfully before the error is traced.
		        logMessage = $"Download operation completed successfully with HttpStatusCode {result.StatusCode}";

				if (result.IsSuccessStatusCode)
				{
					// The bytes are returned exactly as read, with no parsing or validation of the
					// package.
					return response;
				}
				else
				{
					throw Utils.GetResponseException(result);
				}
			}
			catch (Exception e)
			{
				TraceSource.TraceData(TraceEventType.Error, 0, e);
				// A bare throw keeps the original stack trace for callers.
				throw;
			}
			finally
			{
				TraceSource.TraceEvent(TraceEventType.Stop, 0, logMessage);
			}
		}

		public IEnumerable<RestModuleVersionInfo> ListVersions(ILoginInfoBase loginInfo, string eSpaceKey)
		{
			string logMessage = "";
            try
            {
                TraceSource.TraceEvent(TraceEventType.Start);

                // The trailing slash and the expand segment are passed as separate parts to
                // BuildUrl.
                var url = Utils.BuildUrl(Uri.UriSchemeHttps, RetrieveHost(loginInfo), serviceStudioServicePath, "versions/list/ESpace" + '/' + eSpaceKey + '/', "$expand=RestModuleVersionInfoList");
                var requestParameters = new AuthenticatedHttpRequestParameters(url, loginInfo, null, requestTimeout);
                var result = httpClient.Get(requestParameters).Sync();
                var response = result.Content.ReadAsStringSync();

                logMessage = $"ListVersions operation completed successfully with HttpStatusCode {result.StatusCode}";

                if (result.IsSuccessStatusCode)
                {
                    // A body holding JSON null deserializes to null rather than an empty sequence,
                    // so callers can receive null.
                    return JsonConvert.DeserializeObject<IEnumerable<RestModuleVersionInfo>>(response, new NestedJsonPathConverter());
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

		private static readonly TraceSource TraceSource = new TraceSource(nameof(SourceControlAPIRESTClient));

		/// <summary>
		/// Runs inside each caller's try block, so a null login or host info throws there and is
		/// traced before any request is sent.
		/// </summary>
		private string RetrieveHost(ILoginInfoBase loginInfoBase)
		{
			return loginInfoBase.HostInfo.HostName;
		}

		#endregion
	}
}
