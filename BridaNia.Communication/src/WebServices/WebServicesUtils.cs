using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

using CommunicationException = BridaNia.Communication.Identity.Exceptions.CommunicationException;

namespace BridaNia.Communication.WebServices {
	public static class WebServicesUtils {
		/// <summary>
		/// Utility method that appends http(s) and host name to a String with a template url.
		/// </summary>
		/// <param name="addressTemplate">A Template Url of the service you want to discover. {0} will be replaced by http or https, {1} will be replaced by the host name. E.g. {0}://{1}/ServiceCenter.asmx</param>
		/// <param name="useHttps"></param>
		/// <param name="hostInfo">Information about the host that we are attempting to connect.</param>
		/// <remarks>Don't use trailing separators like / on addressTemplate</remarks>
		/// <example>http://someserver:8080/ServiceCenter_v40.asmx</example>
		/// <returns>An Url with the appended http(s) and host name.</returns>
		public static string GetWebServicesURI(string addressTemplate, bool useHttps, HostInfo hostInfo)
		{
			// With host srv and port 8080 the host part becomes srv:8080; with no port it is just
			// srv. Building an https address also adds it to the certificate whitelist, so
			// discovery probes register addresses too.
			string uri = StringUtils.F(addressTemplate,
			                           useHttps ? Constants.ProtocolHttps : Constants.ProtocolHttp,
			                           hostInfo.HostName + (hostInfo.PortNumber == null ? string.Empty : ":" + hostInfo.PortNumber));

			//Whitelisting self-signed cert. 
			if (useHttps)
				TrustWhitelistCertificatePolicy.AddAddress(uri);   
			
			return uri;
		}
		#pragma warning disable CA1416
		/// <summary>
		/// Checks the provided environment URL to see if the Service Studio Service Center is running 
		/// </summary>
		/// <param name="defaults">Defaults configuration</param>
		/// <param name="environmentAddress">Environment URL to be checked</param>
		/// <returns>The service web service status</returns>
		public static WebExceptionStatus CheckServiceCenterWebServiceStatus(ServerCommunicationsDefaultBehaviours defaults,
		                                                                    string environmentAddress)
		{
			// Always probes over https, whatever the environment supports; environmentAddress may
			// carry a port.
			string url = string.Format("{0}://{1}/ServiceCenter_v40.asmx", Uri.UriSchemeHttps, environmentAddress);
			Exception ex;
			var result = CheckWebServiceStatus(defaults, url, out ex);
			// This rethrows the exception, so callers only get a return value for Success or for a
			// redirect, which yields ProtocolError with no exception.
			if (ex != null) {
				throw ex;
			}
			return result;
		}

		/// <summary>
		/// Checks a given service web service.
		/// 
		/// This makes a request twice the size to prevent a <c>RedirectionException</c>. Because of this, If a redirect occurs 
		/// the given URL is incorrect and refers to another service. It could also occur if a <c>RemoteService</c> service is
		/// set to have a <c>NONE</c> reference, resulting in this error.
		/// </summary>
		/// <remarks>
		/// This can be used generically for WCF web services. As long a response is received, the webservice
		/// will be detected as working properly.
		/// </remarks>
		/// <param name="defaults">Defaults configuration.</param>
		/// <param name="url">Service URL.</param>
		/// <param name="exception">Exception caught</param>
		/// <returns>The service web service status</returns>
		[DebuggerNonUserCode]
		private static WebExceptionStatus CheckWebServiceStatus(ServerCommunicationsDefaultBehaviours defaults, string url, out Exception exception, CancellationToken cancellationToken = default)
		{
			try {
				exception = null;
				// The token is only checked before the request is sent; it is not passed to the
				// request itself.
				cancellationToken.ThrowIfCancellationRequested();

				// Create an HTTP web request using the URL:
				var request = WebRequest.Create(url + "x".Repeat(8192)/*To update this delta was added to the url since the EL server no longer understands requests with less then 8K. See: http://blogs.msdn.com/b/friis/archive/2008/02/01/fix-401-01-qfe-details.aspx  */);
				// The timeout is in milliseconds, so 10 seconds becomes 10000.
				request.Timeout = defaults.ServerCommunicationShortTimeoutInSeconds * 1000;

				// Get the response:
				using (var webResponse = request.GetInterruptableResponse()) {
					// Test if there was a redirect
					if (webResponse.ResponseUri == request.RequestUri) {
						// Only a response from the exact requested URI, padding included, counts
						// as success; any redirect is treated as a failure.
						return WebExceptionStatus.Success;
					}

					// Redirect detected
					var redirectException = new ProtocolException("Request was redirected!");
					string redirectErrorMessage = $"{redirectException.Message}{Environment.NewLine}" +
					                              $@"Original request URL: {request.RequestUri}{Environment.NewLine}" +
					                              $@"Redirected URL: {webResponse.ResponseUri}{Environment.NewLine}" +
					                              $@"Response content type: {webResponse.ContentType}{Environment.NewLine}" +
					                              $@"Headers: {webResponse.Headers}";
					defaults.LogException(redirectException, redirectErrorMessage);
					return WebExceptionStatus.ProtocolError;
				}
			}
			catch (OperationCanceledException e) {
				// Cancellation and timeouts are not logged; web errors and unexpected failures
				// are.
				exception = e;
				return WebExceptionStatus.RequestCanceled;
			}
			catch (WebException e) {
				exception = e;
				defaults.LogException(e);
				// The WebException status is passed through, so NameResolutionFailure reaches
				// DiscoverPlatform, which stops early on it.
				return e.Status;
			}
			catch (TimeoutException e) {
				exception = e;
				return WebExceptionStatus.Timeout;
			}
			catch (Exception e) {
				exception = e;
				defaults.LogException(e);
				return WebExceptionStatus.UnknownError;
			}
		}


		/// <summary>
		/// Check if the current HostInfo is mapped on any cached ServerType instance
		/// </summary>
		/// <param name="defaults">Defaults configuration</param>
		/// <param name="hostInfo">HostInfo to check</param>
		/// <param name="addrTemplate">In case hostInfo is not valid, process the addrTemplate</param>
		/// <returns>A pair with a boolean to establish if the request is HTTPS or HTTP in additional to the URI</returns>
		private static Pair<bool, string> FindProtocolOnCache(ServerCommunicationsDefaultBehaviours defaults, HostInfo hostInfo, string addrTemplate)
		{
			// The first valid match wins, so list order decides between duplicates. The template
			// is returned unchanged; the pair only supplies the protocol.
			foreach (var cache in defaults.ServerTypeCacheList.Where(cache => cache.IsMatchFor(hostInfo) && cache.IsValid)) {
				return Pair.Create(cache.HasSSL, addrTemplate);
			}
			return null;
		}

		/// <summary>
		/// Update the ServerTypeCache on the cache argument. Should be called after a successful if it
		///  wasn't in the cache. It will update the server cache flags that were succesfull and remove 
		///  the invalid cache.
		/// </summary>
		/// <param name="defaults">Defaults configuration</param>
		/// <param name="hostInfo">The hostInfo of the cache to be updated.</param> 
		/// <param name="hasSSL">True if the hasSSL flag </param>
		private static void UpdateServerTypeCache(ServerCommunicationsDefaultBehaviours defaults, HostInfo hostInfo, bool hasSSL)
		{
			// Invalid entries are pruned first so they cannot match below. ToArray is needed so
			// the list is not changed while Where is still enumerating it.
			defaults.ServerTypeCacheList.Where(x => !x.IsValid).ToArray().Apply(x => defaults.ServerTypeCacheList.Remove(x));
			ServerTypeCache previousServerType = defaults.ServerTypeCacheList.FirstOrDefault(x => x.IsMatchFor(hostInfo));
			//No value was available on the cache
			if(previousServerType == null) {
				defaults.ServerTypeCacheList.Add(new ServerTypeCache(hostInfo, hasSSL));
			}
			// The cached SSL flag differs from the new one, so the entry is replaced
			else if (previousServerType.HasSSL != hasSSL) {
				defaults.ServerTypeCacheList.Remove(previousServerType);
				defaults.ServerTypeCacheList.Add(new ServerTypeCache(hostInfo, hasSSL));
			}
		}

		/// <summary>
		/// Discovers whether the platform has SSL.
		/// </summary>
		/// <param name="defaults">Defaults configuration</param>
		/// <param name="addrTemplate">
		/// Template to be formated, includes http(s):// and host name placeholders.
		/// </param>
		/// <param name="hostInfo">Information about the host that we are attempting to connect.</param>
		/// <param name="supportsHttps">This information should be recoverably with InformationServiceClient.UseHttps at some moment later.</param>
		/// <param name="permissionToDowngradeToHttp">If true, HTTP is also tried when the HTTPS check fails</param>
		/// <param name="isUnattended">True when server side, if true only uses server communication settings, it will fail faster because we can't ask the user for information</param>
		/// <param name="cancellationToken"></param>
		/// <exception cref="CommunicationException">Wrapper for failures in communication</exception>
		public static void DiscoverPlatform(ServerCommunicationsDefaultBehaviours defaults, string addrTemplate, HostInfo hostInfo, out bool supportsHttps, bool permissionToDowngradeToHttp= true, bool isUnattended = false, CancellationToken cancellationToken = default)
		{
			// With a count of 1 the loop runs once; it only gives break a target that leads to the
			// throw.
			const int retryCount = 1;
			WebExceptionStatus webStatus = WebExceptionStatus.UnknownError;
			
			for (int r = 0; r < retryCount; ++r)
			{
				// The out parameter has to be assigned on every path, so it is reset at the start
				// of each pass.
				supportsHttps = false;
				if (cancellationToken.IsCancellationRequested) {
					supportsHttps = false;
					// Cancellation returns normally with supportsHttps false and throws nothing.
					return;
				}


                string  uri     = string.Empty;
				var     cached  = FindProtocolOnCache(defaults, hostInfo, addrTemplate);

				// The cached protocol is tried first. If it fails, full probing follows and the
				// stale entry stays until a successful probe replaces it.
				if (cached != null) {
					uri = GetWebServicesURI(cached.Second, cached.First, hostInfo);
					if (CheckWebServiceStatus(defaults, uri, out _, cancellationToken) == WebExceptionStatus.Success) {
						supportsHttps = cached.First;
						return;
					}
				}

				if (cancellationToken.IsCancellationRequested) {
					supportsHttps = false;
					return;
				}

                WebExceptionStatus sslWebStatus = WebExceptionStatus.UnknownError, httpWebStatus = WebExceptionStatus.UnknownError;
                //Check SSL, fails fast since unknown names are shown as not resolved names.
				if (CheckWebServiceStatus(defaults, addrTemplate, true, hostInfo, ref supportsHttps, out sslWebStatus, cancellationToken)) {
					return;
				}
				webStatus = sslWebStatus;

				// If the name does not resolve over HTTPS it will not resolve over HTTP either, so
				// the downgrade is skipped.
				if (webStatus == WebExceptionStatus.NameResolutionFailure) {
					break;
				}
				if (permissionToDowngradeToHttp) { //if cannot downgrade to http then no need to check for it (only problem: two steps earlier)
					if (CheckWebServiceStatus(defaults, addrTemplate, false, hostInfo, ref supportsHttps, out httpWebStatus, cancellationToken)) {
						return;
					}
					webStatus = httpWebStatus; 
				}
			}

			// The message is the status name, for example Timeout, taken from the HTTP probe when
			// one was tried.
			throw new CommunicationException(webStatus.ToString());
		}

		/// <summary>
		/// Sets the HasSsL flag on the cache according to the request result and updates the cache.
		/// </summary>
		/// <param name="defaults">Defaults configuration</param>
		/// <param name="addressTemplate">Address template to be checked on SSL and no SSL</param> 
		/// <param name="useHttps">Use https to check webservices</param>
		/// <param name="hostInfo">Host info cache</param>
		/// <param name="supportsHttps">Set to useHttps when the check succeeds, otherwise it stays unchanged</param>
		/// <param name="status">The web exception status</param> 
		/// <param name="cancellationToken"></param>
		/// <returns>True if operation was successful. </returns>
		private static bool CheckWebServiceStatus(ServerCommunicationsDefaultBehaviours defaults, string addressTemplate, bool useHttps, HostInfo hostInfo, ref bool supportsHttps, out WebExceptionStatus status, CancellationToken cancellationToken = default)
		{
			// Generate the web services URI
			var checkAddress = GetWebServicesURI(addressTemplate, useHttps, hostInfo);
            // The exception is discarded; only the status decides the result.
            var result = CheckWebServiceStatus(defaults, checkAddress, out _, cancellationToken);
			status = result;
			if (result != WebExceptionStatus.Success) {
				return false;
			}
			supportsHttps = useHttps;
			// The cache is written only after a successful probe, recording the protocol that
			// worked.
			UpdateServerTypeCache(defaults, hostInfo, supportsHttps);
			return true;
		}
	}
		#pragma warning restore CA1416
}
