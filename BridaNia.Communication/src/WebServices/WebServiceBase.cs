using System;
using System.ServiceModel;
using System.Threading.Tasks;
using BridaNia.Communication.Identity;
using System.Threading;

namespace BridaNia.Communication.WebServices
{
    public static class WebServiceExtensions
    {
        /// <summary>
        /// Both values are whole seconds; the first sets receive and send, the second open and
        /// close.
        /// </summary>
        public static void SetTimeoutInSeconds<TChannel>(this ClientBase<TChannel> webService, int receiveAndSendTimeouts, int openAndCloseTimeouts)
            where TChannel : class
        {
            System.ServiceModel.Channels.Binding binding = webService.Endpoint.Binding;
            TimeSpan receiveAndSendTimeout = TimeSpan.FromSeconds(receiveAndSendTimeouts);
            binding.ReceiveTimeout = receiveAndSendTimeout;
            binding.SendTimeout = receiveAndSendTimeout;

            TimeSpan openAndCloseTimeout = TimeSpan.FromSeconds(openAndCloseTimeouts);
            binding.OpenTimeout = openAndCloseTimeout;
            binding.CloseTimeout = openAndCloseTimeout;
        }
    }

    /// <summary>
    /// 
    /// Abstract class for all BridaNia Web Services.
    /// 
    /// </summary>
    /// <typeparam name="TClient">The client type.</typeparam>
    /// <typeparam name="TChannel">The channel type.</typeparam>
    public abstract partial class WebServiceBase<TClient, TChannel> where TClient : ClientBase<TChannel>
                                                                    where TChannel : class
    {
        /// <summary>
        /// 33554432 bytes = 32 MiB, used as the buffer pool limit while message and buffer sizes
        /// are left at int.MaxValue.
        /// </summary>
        protected const int MaxBytesBuffer = 33554432;

        private readonly bool useHttps;

        private readonly HostInfo hostInfo;

        private ServerCommunicationsDefaultBehaviours defaults;

        private bool allowUntrustedCertificates;

        /// <summary>
        /// Gets the address template for the service
        /// </summary>
        /// <returns>The template</returns>
        protected abstract string GetAddressTemplate();

        /// <summary>
        /// Creates a client for the service
        /// </summary>
        /// <returns>The client</returns>
        protected abstract TClient CreateClient();

        /// <summary>
        /// Gets the default HTTP binding for our services
        /// </summary>
        /// <param name="serviceBaseName">The service base name.</param>
        /// <returns>The binding for the service.</returns>
        protected HttpBindingBase GetDefaultHttpBinding(string serviceBaseName)
        {
            // The binding name gets an "Https" suffix so HTTP and HTTPS bindings for the same
            // service stay distinct.
            BasicHttpBinding wsBinding = new BasicHttpBinding
            {
                Name = serviceBaseName + (UseHttps ? "Https" : string.Empty),
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxBufferPoolSize = MaxBytesBuffer
            };
            wsBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            wsBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            // Transport security only when HTTPS is in use; with HTTP there is no message security
            // either.
            wsBinding.Security.Mode = UseHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None;
            // Send and receive use the long timeout because payloads can be large; open and close
            // use the short one.
            wsBinding.ReceiveTimeout = TimeSpan.FromSeconds(Defaults.ServerCommunicationLongTimeoutInSeconds);
            wsBinding.SendTimeout = TimeSpan.FromSeconds(Defaults.ServerCommunicationLongTimeoutInSeconds);
            wsBinding.CloseTimeout = TimeSpan.FromSeconds(Defaults.ServerCommunicationShortTimeoutInSeconds);
            wsBinding.OpenTimeout = TimeSpan.FromSeconds(Defaults.ServerCommunicationShortTimeoutInSeconds);
            return wsBinding;
        }

        /// <summary>
        /// Gets the default endpoint address for our services
        /// </summary>
        /// <returns>The endpoint address for the service.</returns>
        protected EndpointAddress GetDefaultEndpointAddress()
        {
            return new EndpointAddress(GetURI());
        }

        protected HostInfo HostInfo => hostInfo;

        /// <summary>
        /// Indicates whether HTTPS is to be used in the repository connection
        /// </summary>
        protected bool UseHttps => useHttps;

        /// <summary>
        /// Indicates whether Web Service can connect to untrusted certificates or allow self signed certificates
        /// </summary>
        protected bool AllowUntrustedCertificates
        {
            get { return allowUntrustedCertificates; }
            set { allowUntrustedCertificates = value; }
        }

        protected ServerCommunicationsDefaultBehaviours Defaults => defaults;

        /// <summary>
        /// Constructor for Communication's WebServices abstract class.
        /// </summary>
        /// <param name="hostInfo">Host and port to use in the service connection.</param>
        /// <param name="useHttps">Indicates whether HTTPS is to be used in the connection.</param>
        public WebServiceBase(ServerCommunicationsDefaultBehaviours defaults, HostInfo hostInfo, bool useHttps, bool allowUntrustedCertificates = false)
        {
            this.defaults = defaults;
            this.useHttps = useHttps;
            this.allowUntrustedCertificates = allowUntrustedCertificates;
            this.hostInfo = hostInfo;
        }

        /// <summary>
        /// Disposes the Communication's WebServices abstract class.
        /// </summary>
        public void Dispose()
        {
            // do nothing
        }

        /// <summary>
        /// Make new web service call with no return value.
        /// </summary>
        /// <param name="name">The name of the method, for creating more descriptive exceptions.</param>
        /// <param name="createAsyncTask">The function that does the actual call to the web service.</param>
        /// <param name="processResult">The function that does result processing, after the call to the web service returns ok.</param>
        [System.Diagnostics.DebuggerNonUserCode]
        protected void MakeCallAction<TResult>(string name, Func<TClient, Task<TResult>> createAsyncTask, Action<TResult> processResult = null, CancellationToken cancellationToken = default)
        {
            // The bool result is a placeholder so the action version can reuse MakeCall; the
            // returned false is discarded.
            MakeCall<bool, TResult>(name, createAsyncTask, result =>
            {
                processResult?.Invoke(result);
                return false;
            }, cancellationToken);
        }

        /// <summary>
        /// Subclasses override this to give specific methods longer timeouts; the value is in
        /// seconds.
        /// </summary>
        protected virtual int GetReceiveAndSendTimeoutForMethod(string methodName)
        {
            return DefaultReceiveAndSendTimeout;
        }

        protected virtual int DefaultReceiveAndSendTimeout => Defaults.ServerCommunicationShortTimeoutInSeconds;

        protected virtual int GetOpenAndCloseTimeoutForMethod(string methodName)
        {
            return DefaultOpenAndCloseTimeout;
        }

        protected virtual int DefaultOpenAndCloseTimeout => Defaults.ServerCommunicationShortTimeoutInSeconds;

        /// <summary>
        /// Gets the URI for the service as a string
        /// </summary>
        /// <returns>The string.</returns>
        public virtual string GetURI()
        {
            // The scheme follows useHttps, which was fixed at construction.
            return WebServicesUtils.GetWebServicesURI(GetAddressTemplate(), useHttps, hostInfo);
        }

        /// <summary>
        /// Aborts a client if it's not null. Used for Dispose methods.
        /// </summary>
        /// <param name="client">Client to abort.</param>
        private static void AbortClient(TClient client)
        {
            (client as ClientBase<TChannel>)?.Abort();
        }
    }
}
