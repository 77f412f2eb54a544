/*
 * Exposes the platform's SOAP license service through IBridaNiaPlatform. It supplies the base
 * class with the address template, the SOAP client factory and per-method timeouts. SetLicense
 * sends a username, password and license bytes through MakeCall, then turns the response body into
 * a success flag plus error text.
 */
using System;
using System.Collections.Frozen;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BridaNia.Communication.WebServices.SCBridaNiaPlatform.Client;
using BridaNia.Communication.Identity;
using BridaNia.Communication.BridaNiaPlatform;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.WebServices {
	class BridaNiaPlatformClient : WebServiceBase<BridaNiaPlatformSoapClient, BridaNiaPlatformSoap>, IBridaNiaPlatform, IDisposable
	{
		public BridaNiaPlatformClient(ServerCommunicationsDefaultBehaviours defaults, HostInfo hostInfo, bool useHttps)
			: base(defaults, hostInfo, useHttps, false) { }

		/// <summary>
		/// Builds a new client for the same host and protocol from the same defaults.
		/// </summary>
		public IBridaNiaPlatform Clone() => new BridaNiaPlatformClient(Defaults, HostInfo, UseHttps);

		/// <summary>The address template of the service, as discovery probes it and the client connects to it.</summary>
		internal const string OSP_WEB_SERVICE_NAME = "{0}://{1}/WebServices/BridaNia/Platform/BridaNiaPlatform.asmx";

		protected override string GetAddressTemplate() {
			return OSP_WEB_SERVICE_NAME;
		}

		protected override BridaNiaPlatformSoapClient CreateClient()  {
			// Server certificates are checked by the custom self-signed validator, which is built
			// with the AllowUntrustedCertificates setting, instead of the default validation.
			return new BridaNiaPlatformSoapClient(GetDefaultHttpBinding("BridaNiaPlatform"), GetDefaultEndpointAddress())
			{
				ClientCredentials =
					{
						ServiceCertificate =
						{
							SslCertificateAuthentication =
								new System.ServiceModel.Security.X509ServiceCertificateAuthentication
								{
									CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.Custom,
									CustomCertificateValidator = new Communication.SelfSignedCertificatesValidator(AllowUntrustedCertificates)
								}
						}
					}
			};
		}

        
        protected sealed override int GetReceiveAndSendTimeoutForMethod(string methodName)
        {
            // Only SetLicense, which sends the license file, gets the long timeout; every other
            // method name falls back to the base value.
            return methodName.IsOneOf("SetLicense")? Defaults.ServerCommunicationLongTimeoutInSeconds : base.GetReceiveAndSendTimeoutForMethod(methodName);
        }

		public bool SetLicense(string username, string password, byte[] licenseFile, out string errorText) {
			// An out parameter cannot be used inside a lambda, so the error text is captured in
			// this local and copied to errorText after the call.
			string errorTextOp = null;
			var result = MakeCall(name: "SetLicense", 
								  createAsyncTask: cl => cl.SetLicenseAsync(username, password, licenseFile),
								  processResult: resp => {
									  var b = resp.Body;
									  errorTextOp = b.errorText;
									  return b.success;
								  });
			errorText = errorTextOp;
			return result;
		}
	}
}
