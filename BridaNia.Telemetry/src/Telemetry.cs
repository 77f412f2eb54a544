namespace BridaNia.Telemetry {
    using Events;
    using Extensions;
    using Internal;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Net.Http;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;

    public partial class Telemetry : ITelemetry {
        private const string EndpointUrlDev = "https://telemetry-dev.example/telemetry/v2";
        private const string UploadFileEndpointUrlDev = "https://telemetry-dev.example/telemetry/v2/fileupload";

        private const string EndpointUrlProd = "https://api.telemetry.example/telemetry/v2";
        private const string UploadFileEndpointUrlProd = "https://api.telemetry.example/telemetry/v2/fileupload";

        /// <summary>
        /// Starting delay of the retry backoff when the constructor gets no
        /// exponentialBackoffSeedInMs. Each later retry doubles it: 500, 1000, 2000 ms.
        /// </summary>
        private const int DefaultExponentialBackoffSeedInMs = 500;

        /// <summary>
        /// Event types that are still sent when usage data collection is turned off. Only user
        /// feedback is listed, so an opted-out user can still send feedback and its attachments.
        /// </summary>
        private static readonly string[] NonUsageDataEvents = new string[] { EventType.UserFeedback.ToString() };
        private static readonly TimeSpan FlushBufferTimeout = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Dev and Prod each have their own configuration, message subject and publication
        /// pipeline. Routing always picks Prod for APIEnvironment.Prod and Dev for anything else.
        /// </summary>
        private readonly EnvironmentConfiguration environmentConfigurationDev;
        private readonly EnvironmentConfiguration environmentConfigurationProd;

        private readonly int bufferSize;
        /// <summary>
        /// When null, DefaultExponentialBackoffSeedInMs is used. It only matters when maxRetries is
        /// set.
        /// </summary>
        private readonly int? exponentialBackoffSeedInMs;
        /// <summary>
        /// Null means no retrying at all: errors come back as failed observables and
        /// MaxPublishRetriesReached is never raised.
        /// </summary>
        private readonly int? maxRetries;

        private Subject<TelemetryGenericMessage> messagesDev;

        private Subject<TelemetryGenericMessage> messagesProd;

        private IConnectableObservable<Unit> publicationsDev;

        private IConnectableObservable<Unit> publicationsProd;

        private readonly HttpClient httpClient;

        private readonly JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        private readonly string componentVersion;

        private readonly Component component;
        /// <summary>
        /// When false, only events passing ShouldCollectEvent are queued, sent or uploaded.
        /// Everything else returns Guid.Empty or empty strings.
        /// </summary>
        private readonly bool isUsageDataCollectionEnabled = true;

        /// <summary>
        /// These are called again for every message, so the codes and serial numbers can change
        /// while the instance lives. If a constructor gets null functions, every Notify call will
        /// fail when it invokes them.
        /// </summary>
        private readonly Func<string[]> getActivationCodes;

        private readonly Func<string[]> getSerialNumbers;

        private readonly string installerId;

        private readonly string sessionId;

        /// <summary>
        /// Raised only on the immediate-send path, before the message is published. It does not
        /// wait for the send to succeed.
        /// </summary>
        public event Action<TelemetryGenericMessage> MessagePublished;

        /// <summary>
        /// Raised once the retry budget is spent, or when a publish fails with a non-transient
        /// error while retries are configured.
        /// </summary>
        public event Action<Exception> MaxPublishRetriesReached;


        /// <param name="component">Component publishing the telemetry events</param>
        /// <param name="componentVersion">Version of the component</param>
        /// <param name="installerId">Installer Id of the component</param>
        /// <param name="activationCode">Activation code of the Enterprise Plan</param>
        /// <param name="serialNumber">Serial number of the Enterprise Plan</param>
        /// <param name="sessionId">BridaNia Platform session id of the Enterprise Environment</param>
        /// <param name="endpointUrlOverride">Specific endpoint url (do not use, intented for testing purposes)</param>
        public Telemetry(Component component, string componentVersion, string installerId = "", string activationCode = "", string serialNumber = "", string sessionId = "", string endpointUrlOverride = null, int? bufferSize = null) : this(component, componentVersion, installerId, new string[] { activationCode }, new string[] { serialNumber }, sessionId, endpointUrlOverride, bufferSize) { }

        /// <param name="component">Component publishing the telemetry events</param>
        /// <param name="componentVersion">Version of the component</param>
        /// <param name="installerId">Installer Id of the component</param>
        /// <param name="activationCodes">Activation codes of the Enterprise Plan</param>
        /// <param name="serialNumbers">Serial numbers of the Enterprise Plan</param>
        /// <param name="sessionId">BridaNia Platform session id of the Enterprise Environment</param>
        /// <param name="endpointUrlOverride">Specific endpoint url (do not use, intented for testing purposes)</param>
        public Telemetry(Component component, string componentVersion, string installerId = "", string[] activationCodes = null, string[] serialNumbers = null, string sessionId = "", string endpointUrlOverride = null, int? bufferSize = null) : this(component, componentVersion, installerId, () => activationCodes, () => serialNumbers, sessionId, endpointUrlOverride, bufferSize) { }

        /// <param name="component">Component publishing the telemetry events</param>
        /// <param name="componentVersion">Version of the component</param>
        /// <param name="installerId">Installer Id of the component</param>
        /// <param name="getActivationCodes">Function that returns the activation codes of the Enterprise Plan</param>
        /// <param name="getSerialNumbers">Function that returns the serial numbers of the Enterprise Plan</param>
        /// <param name="sessionId">BridaNia Platform session id of the Enterprise Environment</param>
        /// <param name="endpointUrlOverride">Specific endpoint url (do not use, intented for testing purposes)</param>
        public Telemetry(Component component, string componentVersion, string installerId = "", Func<string[]> getActivationCodes = null, Func<string[]> getSerialNumbers = null, string sessionId = "", string endpointUrlOverride = null, int? bufferSize = null) : this(component, componentVersion, true, installerId, getActivationCodes, getSerialNumbers, sessionId, endpointUrlOverride, bufferSize) { }

        /// <param name="component">Component publishing the telemetry events</param>
        /// <param name="componentVersion">Version of the component</param>
        /// <param name="isUsageDataCollectionEnabled">Whether collecting past events is enabled. If false, only errors will be reported.</param>
        /// <param name="installerId">Installer Id of the component</param>
        /// <param name="activationCode">Activation code of the Enterprise Plan</param>
        /// <param name="serialNumber">Serial number of the Enterprise Plan</param>
        /// <param name="sessionId">BridaNia Platform session id of the Enterprise Environment</param>
        /// <param name="endpointUrlOverride">Specific endpoint url (do not use, intented for testing purposes)</param>
        public Telemetry(Component component, string componentVersion, bool isUsageDataCollectionEnabled, string installerId = "", string activationCode = "", string serialNumber = "", string sessionId = "", string endpointUrlOverride = null, int? bufferSize = null) : this(component, componentVersion, isUsageDataCollectionEnabled, installerId, new string[] { activationCode }, new string[] { serialNumber }, sessionId, endpointUrlOverride, bufferSize) { }

        /// <param name="component">Component publishing the telemetry events</param>
        /// <param name="componentVersion">Version of the component</param>
        /// <param name="isUsageDataCollectionEnabled">Whether collecting past events is enabled. If false, only errors will be reported.</param>
        /// <param name="installerId">Installer Id of the component</param>
        /// <param name="activationCodes">Activation codes of the Enterprise Plan</param>
        /// <param name="serialNumbers">Serial numbers of the Enterprise Plan</param>
        /// <param name="sessionId">BridaNia Platform session id of the Enterprise Environment</param>
        /// <param name="endpointUrlOverride">Specific endpoint url (do not use, intented for testing purposes)</param>
        public Telemetry(Component component, string componentVersion, bool isUsageDataCollectionEnabled, string installerId = "", string[] activationCodes = null, string[] serialNumbers = null, string sessionId = "", string endpointUrlOverride = null, int? bufferSize = null) : this(component, componentVersion, isUsageDataCollectionEnabled, installerId, () => activationCodes, () => serialNumbers, sessionId, endpointUrlOverride, bufferSize) { }

        /// <param name="component">Component publishing the telemetry events</param>
        /// <param name="componentVersion">Version of the component</param>
        /// <param name="isUsageDataCollectionEnabled">Whether collecting past events is enabled. If false, only errors will be reported.</param>
        /// <param name="installerId">Installer Id of the component</param>
        /// <param name="getActivationCodes">Function that returns the activation codes of the Enterprise Plan</param>
        /// <param name="getSerialNumbers">Function that returns the serial numbers of the Enterprise Plan</param>
        /// <param name="sessionId">BridaNia Platform session id of the Enterprise Environment</param>
        /// <param name="endpointUrlOverride">Specific endpoint url (do not use, intented for testing purposes)</param>
        public Telemetry(Component component, string componentVersion, bool isUsageDataCollectionEnabled, string installerId = "", Func<string[]> getActivationCodes = null, Func<string[]> getSerialNumbers = null, string sessionId = "", string endpointUrlOverride = null, int? bufferSize = null, HttpClient httpClient = null, int? maxPublishRetries = null, int? exponentialBackoffSeedInMs = null) {
            // Use a caller-supplied client when given, for example in tests; otherwise each
            // instance creates its own client.
            this.httpClient = httpClient ?? new HttpClient();
            this.componentVersion = componentVersion;
            this.component = component;

            this.isUsageDataCollectionEnabled = isUsageDataCollectionEnabled;

            this.getActivationCodes = getActivationCodes;
            this.getSerialNumbers = getSerialNumbers;

            this.installerId = installerId;

            this.sessionId = sessionId;

            // Default batch size is 200 messages.
            this.bufferSize = bufferSize ?? 200;

            // Leaving this null turns off the retry path in PublishMessages and
            // PublishMessagesWithRetry.
            this.maxRetries = maxPublishRetries;

            this.exponentialBackoffSeedInMs = exponentialBackoffSeedInMs;

            // A single override replaces both the event endpoint and the file upload endpoint in
            // both environments, so Dev and Prod then post to the same URL.
            this.environmentConfigurationDev = new EnvironmentConfiguration(APIEnvironment.Dev, endpointUrlOverride ?? EndpointUrlDev, endpointUrlOverride ?? UploadFileEndpointUrlDev);
            this.environmentConfigurationProd = new EnvironmentConfiguration(APIEnvironment.Prod, endpointUrlOverride ?? EndpointUrlProd, endpointUrlOverride ?? UploadFileEndpointUrlProd);
            
            // The event endpoints are registered with TrustWhitelistCertificatePolicy. The file
            // upload endpoints are not registered here.
            TrustWhitelistCertificatePolicy.AddAddress(environmentConfigurationDev.EndpointUrl);
            TrustWhitelistCertificatePolicy.AddAddress(environmentConfigurationProd.EndpointUrl);

            // Must run after the configurations are built, because the pipelines are bound to
            // their environment configuration.
            Init();
        }

        /// <summary>
        /// Any value other than Prod resolves to the Dev endpoint.
        /// </summary>
        internal string GetEndpointUrl(APIEnvironment environment) {
            return GetEndpointUrl(environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev);
        }

        private string GetEndpointUrl(EnvironmentConfiguration configuration) {
            return configuration.EndpointUrl;
        }

        internal string GetFileUploadEndpointUrl(APIEnvironment environment) {
            return GetFileUploadEndpointUrl(environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev);
        }

        private string GetFileUploadEndpointUrl(EnvironmentConfiguration configuration) {
            return configuration.UploadFileEndpointUrl;
        }
        
        /// <summary>
        /// Builds the buffered message subject and its publication pipeline for each environment.
        /// Notify needs these before it can push messages.
        /// </summary>
        private void Init() {
            InitBufferedMessages(ref this.messagesDev, ref this.publicationsDev, this.environmentConfigurationDev);
            InitBufferedMessages(ref this.messagesProd, ref this.publicationsProd, this.environmentConfigurationProd);
        }
    }
}
