using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BridaNia.Communication.Identity;
using ServiceStudio.Common;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;

namespace ServiceStudio.ServerCommunications.PlatformServices
{
    /// <summary>
    /// Talks to the platform services of one given host (not necessarily the one logged in to); made by
    /// <see cref="ServerCommunicationsProvider.CreatePlatformServicesCommunicationsProvider"/>.
    /// </summary>
    public abstract class PlatformServicesCommunicationsProvider : CommunicationsProvider
    {
        protected PlatformServicesCommunicationsProvider(IBaseTopLevelPresenterWithPublishSupport owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The module file of version major.minor of the named module; null when cancelled before the answer came.
        /// </summary>
        public abstract byte[] DownloadModuleVersion(string moduleName, int majorVersion, int minorVersion, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Platform services over the host's <c>lifetime/ServiceStudio.asmx</c> SOAP service (<see cref="ServiceStudioSoap"/>),
    /// authenticated with the user and secret of the owner's current login.
    /// </summary>
    public class WebServicesPlatformServicesCommunicationsProvider : PlatformServicesCommunicationsProvider
    {
        private readonly HostInfo hostInfo;

        public WebServicesPlatformServicesCommunicationsProvider(IBaseTopLevelPresenterWithPublishSupport owner, HostInfo hostInfo)
            : base(owner)
        {
            this.hostInfo = hostInfo;
        }

        private IExtendedLoginInfo LoginInfo => ((IBaseTopLevelPresenter)owner).ServerCommunicationsProvider.LoginInfo;

        /// <summary>
        /// The scheme is HTTPS when the cached server type of the host reports SSL, as for the logged-in host.
        /// </summary>
        private Uri ServiceUri
        {
            get
            {
                var hasSSL = Settings.Instance.MruServerTypeCache.Where(serverType => serverType.IsMatchFor(hostInfo)).Select(serverType => serverType.HasSSL).FirstOrDefault();
                return new Uri((hasSSL ? Uri.UriSchemeHttps : Uri.UriSchemeHttp) + Uri.SchemeDelimiter + hostInfo.GetCompleteHostName() + "/lifetime/ServiceStudio.asmx");
            }
        }

        public override byte[] DownloadModuleVersion(string moduleName, int majorVersion, int minorVersion, CancellationToken cancellationToken)
        {
            var uri = ServiceUri;
            var timeout = TimeSpan.FromSeconds(Settings.Instance.ServerCommunicationLongTimeoutInSeconds);
            var binding = new BasicHttpBinding
            {
                MaxBufferPoolSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = { MaxArrayLength = int.MaxValue, MaxStringContentLength = int.MaxValue },
                Security = { Mode = uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None },
                SendTimeout = timeout,
                ReceiveTimeout = timeout,
            };

            var loginInfo = LoginInfo;
            return SafeDoAuthenticatedOperation(loginInfo, () =>
            {
                var factory = new ChannelFactory<ServiceStudioSoap>(binding, new EndpointAddress(uri));
                try
                {
                    var request = new DownloadApplicationModuleRequest(new DownloadApplicationModuleRequestBody(
                        loginInfo.UserName, loginInfo.GetSecretForWebServiceRequest(), moduleName, majorVersion, minorVersion));
                    var response = factory.CreateChannel().DownloadApplicationModuleAsync(request).WaitAsync(cancellationToken).GetAwaiter().GetResult();
                    return response.Body?.DownloadApplicationModuleResult;
                }
                catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                finally
                {
                    factory.Abort();
                }
            });
        }
    }
}
