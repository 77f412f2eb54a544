/*
 * Uploads a file linked to an earlier event in two HTTP steps. First it POSTs the event id and
 * filename as JSON to the environment's file-upload endpoint, which answers with an upload URL and
 * a download URL. Then it PUTs the raw bytes to the upload URL and gives the caller the download
 * URL. Public overloads turn APIEnvironment into the Prod or Dev configuration, with every value
 * other than Prod mapping to Dev, and default the event type to UserFeedback. When
 * ShouldCollectEvent rejects the event type, the upload paths return empty strings without any
 * network call.
 */
namespace BridaNia.Telemetry {
    using Events;
    using N = Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;

    public partial class Telemetry : ITelemetry {

        /// <summary>
        /// JSON body of the upload-URL POST. The attribute names fix the wire keys as "eventId" and
        /// "filename".
        /// </summary>
        class FileUploadRequest {
            [N.JsonProperty("eventId")]
            public Guid EventId;
            [N.JsonProperty("filename")]
            public string Filename;

            public FileUploadRequest(Guid ev, string filename) {
                EventId = ev;
                Filename = filename;
            }
        }

        /// <summary>
        /// Server reply to the upload-URL POST. If a field is missing from the JSON, its
        /// initializer leaves it as an empty string rather than null.
        /// </summary>
        internal class FileUploadResponse {
            [N.JsonProperty("url")]
            public string UploadUrl = "";

            [N.JsonProperty("downloadUrl")]
            public string DownloadUrl = "";
        }

        /// <summary>
        /// Fixes the event type to UserFeedback. That type is listed in NonUsageDataEvents, so this
        /// path passes the collection check even when usage data collection is disabled.
        /// </summary>
        public async Task<Tuple<string, string>> GetUploadFileUrl(Guid relatedEventId, string filename, APIEnvironment environment) {
            return await GetUploadFileUrl(relatedEventId, EventType.UserFeedback, filename, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev).ConfigureAwait(false);
        }

        internal async Task<Tuple<string, string>> GetUploadFileUrl(Guid relatedEventId, EventType relatedEventType, string filename, EnvironmentConfiguration configuration) {
            // Filtered-out events get an empty pair and send no request.
            if(!ShouldCollectEvent(relatedEventType.ToString()))
                return Tuple.Create<string, string>(string.Empty, string.Empty);

            var serialized = N.JsonConvert.SerializeObject(new FileUploadRequest(relatedEventId, filename), settings);

            // The target is the configuration's UploadFileEndpointUrl, which is the endpoint
            // override when one was given to the constructor.
            using (var request = new HttpRequestMessage(HttpMethod.Post, new Uri(GetFileUploadEndpointUrl(configuration), UriKind.RelativeOrAbsolute))) {
                using (var content = new StringContent(serialized, Encoding.UTF8, "application/json")) {
                    request.Content = content;
                    var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                    // A non-2xx status throws HttpRequestException before the body is read, so
                    // callers never see a partial result.
                    response.EnsureSuccessStatusCode();

                    var result = await ReadObjectResponseAsync<FileUploadResponse>(response).ConfigureAwait(false);
                    return Tuple.Create<string, string>(result.UploadUrl, result.DownloadUrl);
                }
            }
        }

        /// <summary>
        /// Streams the response body straight into the JSON serializer using the shared settings.
        /// It returns default(T) when the response or its content is null.
        /// </summary>
        private async Task<T> ReadObjectResponseAsync<T>(HttpResponseMessage response) {
            if (response == null || response.Content == null)
                return default(T);

            using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
            using (var file = new StreamReader(stream))
            using (var reader = new N.JsonTextReader(file)) {
                return N.JsonSerializer.Create(settings).Deserialize<T>(reader);
            }
        }

        /// <summary>
        /// The environment argument is not used; the upload URL alone decides where the bytes go.
        /// </summary>
        public async Task UploadFileToUrl(string uploadUrl, byte[] data, APIEnvironment environment) {
            await UploadFileToUrl(uploadUrl, data).ConfigureAwait(false);
        }
        
        internal async Task UploadFileToUrl(string uploadUrl, byte[] data) {
                // A non-success status on the PUT throws HttpRequestException.
                var content = new ByteArrayContent(data);
                // The body is the bytes as given, with no content type set on the
                // ByteArrayContent.
                var response = await httpClient.PutAsync(new Uri(uploadUrl, UriKind.RelativeOrAbsolute), content).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
        }

        public async Task<String> UploadFile(Guid relatedEventId, byte[] data, string filename, APIEnvironment environment) {
            return await UploadFile(relatedEventId, EventType.UserFeedback, data, filename, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev).ConfigureAwait(false);
        }
        
        public async Task<String> UploadFile(Guid relatedEventId, EventType relatedEventType, byte[] data, string filename, APIEnvironment environment) {
            return await UploadFile(relatedEventId, relatedEventType, data, filename, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev).ConfigureAwait(false);
        }

        /// <summary>
        /// Order matters here: the upload URL must be fetched before the PUT can run. A failure in
        /// either step propagates as an exception, and the download URL is returned only after both
        /// steps succeed.
        /// </summary>
        internal async Task<String> UploadFile(Guid relatedEventId, EventType relatedEventType, byte[] data, string filename, EnvironmentConfiguration configuration) {
            if(!ShouldCollectEvent(relatedEventType.ToString()))
                return string.Empty;

            var (uploadUrl, downloadUrl) = await GetUploadFileUrl(relatedEventId, relatedEventType, filename, configuration).ConfigureAwait(false);
            await UploadFileToUrl(uploadUrl, data).ConfigureAwait(false);
            return downloadUrl;
        }

        /// <summary>
        /// Task.Run moves the async chain to the thread pool before blocking with GetResult.
        /// GetResult rethrows the original exception rather than an AggregateException.
        /// </summary>
        public string UploadFileSync(Guid relatedEventId, byte[] data, string filename, APIEnvironment environment) {
            return Task.Run(() => UploadFile(relatedEventId, EventType.UserFeedback, data, filename, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev)).GetAwaiter().GetResult();
        }

        public string UploadFileSync(Guid relatedEventId, EventType relatedEventType, byte[] data, string filename, APIEnvironment environment) {
            return Task.Run(() => UploadFile(relatedEventId, relatedEventType, data, filename, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev)).GetAwaiter().GetResult();
        }
    }
}
