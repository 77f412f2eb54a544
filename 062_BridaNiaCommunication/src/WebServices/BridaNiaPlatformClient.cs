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

		public IBridaNiaPlatform Clone() => new BridaNiaPlatformClient(Defaults, HostInfo, UseHttps);

		protected override string GetAddressTemplate() {
			return "{0}://{1}/WebServices/BridaNia/Platform/BridaNiaPlatform.asmx";
		}

		protected override BridaNiaPlatformSoapClient CreateClient()  {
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
            return methodName.IsOneOf("SetLicense")? Defaults.ServerCommunicationLongTimeoutInSeconds : base.GetReceiveAndSendTimeoutForMethod(methodName);
        }

		public bool SetLicense(string username, string password, byte[] licenseFile, out string errorText) {
			string errorTextOp = null;
			var result = MakeCall(method: "SetLicense", 
								  operation: cl => cl.SetLicenseAsync(username, password, licenseFile),
								  handleResult: resp => {
									  var b = resp.Body;
									  errorTextOp = b.errorText;
									  return b.success;
								  });
			errorText = errorTextOp;
			return result;
		}
	}
}
