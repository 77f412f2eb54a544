/*
 * Finds a reachable Solutions.asmx web-service URL on a host. GetWebServicesUrl runs up to three
 * rounds of TryDiscover, which builds the URL and has IsAlive make one request; a response with no
 * WebException counts as success.
 */
using BridaNia.Communication;
using BridaNia.RuntimeCommon;
using System;
using System.Net;

namespace BridaNia.HubEdition.OSPTool
{
	public class AddressUtils : IAddressUtils
	{
		public const int NO_SUCCESS_MAX_RETRIES = 3;
		private readonly IIPUtils iPUtils;

		public AddressUtils(IIPUtils iPUtils)
		{
			this.iPUtils = iPUtils;
		}

		/// <summary>
		/// Each round tries HTTPS first. Plain HTTP is tried only when the HTTPS failure was not a
		/// name-resolution failure and the host name is local, so a remote host never falls back to
		/// HTTP.
		/// </summary>
		public string GetWebServicesUrl(HostInfo host)
		{
			int num = 0;
			string text = host.GetCompleteHostName();
			string detail;

			do
			{
				if (TryDiscover(Uri.UriSchemeHttps, text, out var url, out var status, out detail))
				{
					return url;
				}
				if (status != WebExceptionStatus.NameResolutionFailure && this.iPUtils.IsLocalAddress(host.HostName) && TryDiscover(Uri.UriSchemeHttp, text, out url, out var status2, out detail))
				{
					return url;
				}
				int num2 = num + 1;
				num = num2;
			}
			while (num < 3);

			// Reached after three failed rounds. The message is the last error seen, which comes
			// from the HTTP attempt if one ran in the final round.
			throw new Exception(detail);
		}

		public bool TryDiscover(string scheme, string hostnameAndPort, out string url, out WebExceptionStatus exceptionStatus, out string errorMsg)
		{
			string text = StringUtils.F("{0}://{1}/ServiceCenter/Solutions.asmx", scheme, hostnameAndPort);
			OSTrace.Info("try_discover, {0}", "{ \"address\": \"" + text + "\"}");

			exceptionStatus = IsAlive(text, out errorMsg);

			OSTrace.Info("try_discover_status, {0}", "{ \"status\": \"" + exceptionStatus.ToString() + "\"}");
			if (exceptionStatus == WebExceptionStatus.Success)
			{
				url = text;
				return true;
			}
			url = null;
			return false;
		}

		public WebExceptionStatus IsAlive(string url, out string errorMsg)
		{
			errorMsg = "";
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
			HttpWebResponse httpWebResponse = null;
			try
			{
				// An HTTP error status also throws here, with status ProtocolError, so such a
				// server counts as not alive.
				httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
			}
			catch (WebException ex)
			{
				errorMsg = ex.Message;
				ex.Response?.Close();
				return ex.Status;
			}
			finally
			{
				httpWebResponse?.Close();
			}
			errorMsg = "";
			return WebExceptionStatus.Success;
		}
	}
}
