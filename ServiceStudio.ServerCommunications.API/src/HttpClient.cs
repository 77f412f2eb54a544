/*
 * Sends synchronous HTTP requests through an injected invoker and turns transport failures and
 * error status codes into typed exceptions. Each verb method passes its HttpMethod to MakeRequest,
 * which either calls InnerMakeRequest once or goes through RetryOnCommunicationError for at most
 * one retry. InnerMakeRequest builds the message with BuildRequest, applies a timeout combined
 * with the caller's cancellation token, blocks on the invoker and logs the attempt to the tracer
 * in a finally block. When a response fails, BuildExceptionMessage puts the server's JSON title
 * into the exception text, and MapHeadersToString leaves the Authorization and x-api-key values
 * out of the log.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.ObjectKeys;
using Newtonsoft.Json;
using System.Text;
using BridaNia.RuntimeCommon;
using System.IO;
using ServiceStudio.ProcessWatcher;
using System.Linq;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.ServerCommunications.API.REST.HttpClientInvoker;
using TimeoutException = BridaNia.Communication.Rest.TimeoutException;

namespace ServiceStudio.ServerCommunications.API
{
    /// <summary>
    /// It handles the Http requests
    /// </summary>
    public class HttpClient : IHttpClient
    {
        /// <summary>
        /// Supplies both the transport (SendAsync) and the default timeout used when a request sets
        /// none; it is shared by every request this instance makes.
        /// </summary>
        private readonly IHttpClientInvoker httpClientInvoker;

        private const string HeadersSeparator = ";"; 

        /// <summary>
        /// Tracer that is used to log http client interactions
        /// </summary>
        protected ITracer Tracer { get; }

        /// <summary>
        /// Both dependencies are stored as given, without null checks; the invoker is used by every
        /// request and the tracer only by telemetry logging.
        /// </summary>
        public HttpClient(IHttpClientInvoker httpClientInvoker, ITracer tracer)
        {
            this.httpClientInvoker = httpClientInvoker;
            Tracer = tracer;
        }
        
        /// <summary>
        /// Performs a Get request
        /// </summary>
        /// <param name="requestParameters">The request parameters</param>
        public HttpResponseMessage Get(HttpRequestParameters requestParameters)
        {
            // Get, Post, Patch, Put and Delete differ only in the HttpMethod they pass; timeout,
            // retry, body and header handling all come from MakeRequest and the request
            // parameters.
            return MakeRequest(HttpMethod.Get, requestParameters);
        }

        /// <summary>
        /// Performs a Post request
        /// </summary>
        /// <param name="requestParameters">The request parameters</param>
        public HttpResponseMessage Post(HttpRequestParameters requestParameters)
        {
            return MakeRequest(HttpMethod.Post, requestParameters);
        }

        /// <summary>
        /// Performs a Patch request
        /// </summary>
        /// <param name="requestParameters">The request parameters</param>
        public HttpResponseMessage Patch(HttpRequestParameters requestParameters)
        {
            return MakeRequest(new HttpMethod("PATCH"), requestParameters);
        }

        /// <summary>
        /// Performs a Put request
        /// </summary>
        /// <param name="requestParameters">The request parameters</param>
        public HttpResponseMessage Put(HttpRequestParameters requestParameters)
        {
            return MakeRequest(HttpMethod.Put, requestParameters);
        }

        /// <summary>
        /// Performs a Delete request
        /// </summary>
        /// <param name="requestParameters">The request parameters</param>
        public HttpResponseMessage Delete(HttpRequestParameters requestParameters)
        {
            return MakeRequest(HttpMethod.Delete, requestParameters);
        }

        /// <summary>
        /// Runs the whole request, retries included, inside WatchDog.SkipHangDetection with the
        /// current task id, and takes the retry path only when RetryOnCommunicationError is set.
        /// Being virtual, it is the one place a subclass can change how every verb is sent.
        /// </summary>
        protected virtual HttpResponseMessage MakeRequest(HttpMethod method, HttpRequestParameters requestParameters)
        {
            return WatchDog.SkipHangDetection(Task.CurrentId, () =>
            {
                if (!requestParameters.RetryOnCommunicationError)
                {
                    return InnerMakeRequest(method, requestParameters);
                }
                else
                {
                    // The wait before the single retry is the larger of 20 ms and the request's
                    // own Timeout: with Timeout = 5 s the retry starts 5 s after the failure, and
                    // with Timeout = 10 ms or no Timeout it starts after 20 ms.
                    var retryDelay = TimeSpan.FromMilliseconds(20); // default retry delay
                    if (requestParameters.Timeout.HasValue && requestParameters.Timeout.Value > retryDelay)
                    {
                        retryDelay = requestParameters.Timeout.Value; // another safety measure
                    }

                    // No callback is passed here, so an UnauthorizedException on this path sets
                    // canRetry to null and is thrown after one attempt.
                    return RetryOnCommunicationError(method, requestParameters, retryDelay);
                }
            }, false);
        }

        /// <summary>
        /// Makes at most two attempts. A retry happens only after a TimeoutException or
        /// InternalServerErrorException (which InnerMakeRequest raises for 408 and 500 when
        /// HandleCommunicationError is set), or when responseCallback returns true for an
        /// UnauthorizedException. Trace: attempt 1 gets a 500, canRetry becomes true, the thread
        /// sleeps retryDelay and the condition 0 &lt; 1 passes; attempt 2 then returns its
        /// response, or its exception is thrown because 1 &lt; 1 fails.
        /// </summary>
        internal virtual HttpResponseMessage RetryOnCommunicationError(HttpMethod method, HttpRequestParameters requestParameters, TimeSpan retryDelay,  Predicate<Exception>? responseCallback = null)
        {
            Exception? error;
            HttpResponseMessage? responseMessage = null;

            int retryCount = 0;
            // Nullable because responseCallback?.Invoke yields null when no callback is given;
            // only an explicit true allows the retry, and the value is not reset between attempts.
            bool? canRetry = false;

            do //this loop only allows to do a retry
            {
                try
                {
                    responseMessage = InnerMakeRequest(method, requestParameters);
                    error = null;
                }
                catch (UnauthorizedException ex) //failed on authentication
                {
                    // Performs the login with one more try, and returns whether it can retry
                    canRetry = responseCallback?.Invoke(ex);
                    error = ex;
                }
                catch (Exception ex)
                {
                    if (ex is TimeoutException || ex is InternalServerErrorException)
                    {
                        canRetry = true;
                    }
                    error = ex;
                }

                // The sleep follows only a retryable failure of the first attempt; a failure of
                // the second attempt is thrown at once without waiting.
                if (error != null && canRetry == true && retryCount == 0)
                {
                    //Wait for retryDelay Milliseconds before retrying
                    Thread.Sleep(retryDelay);
                }

                if (error == null) //return no exception, allow to leave the loop
                {
                    break; 
                }
            }
            while (retryCount++ < 1 && canRetry == true); //loop should only repeat if it is the first time and the retry was requested

            if (error != null) //finally throw the exception if it was kept in the error
            {
                // Rethrows the last attempt's exception, so after a retry the caller sees the
                // second failure, not the first.
                throw error;
            }

            // Can be null without an error when InnerMakeRequest stopped because the caller's
            // token was cancelled.
            return responseMessage;
        }

        /// <summary>
        /// Sends one request and returns its response, or null when the caller's token is cancelled
        /// before or during the send. Transport failures become CommunicationException; error
        /// statuses become typed exceptions only when HandleCommunicationError is set, otherwise
        /// the non-success response is returned as is.
        /// </summary>
        private HttpResponseMessage InnerMakeRequest(HttpMethod method, HttpRequestParameters requestParameters)
        {
            if (requestParameters.CancellationToken.IsCancellationRequested)
            {
                return null;
            }

            HttpResponseMessage response = null;
            CustomHttpRequestMessage request = BuildRequest(method, requestParameters);

            var requestTimeout = requestParameters.Timeout ?? httpClientInvoker.Timeout;
            var tokenSource = new CancellationTokenSource(requestTimeout);
            var token = tokenSource;
            // With a caller token, the send is cancelled by whichever comes first, the timeout or
            // the caller; without one, only the timeout applies.
            if (requestParameters.CancellationToken != default(CancellationToken))
            {
                token = CancellationTokenSource.CreateLinkedTokenSource(tokenSource.Token, requestParameters.CancellationToken);
            }

            var stopWatch = new Stopwatch();
            try
            {
                stopWatch.Start();
                response = httpClientInvoker.SendAsync(request, token.Token).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                var elapsedTime = stopWatch.Elapsed;
                // Caller cancellation is checked first, so a cancelled request returns null
                // instead of throwing even though the send ended in an exception.
                if (requestParameters.CancellationToken.IsCancellationRequested)
                {
                    //the request was cancelled, aborting
                    return null;
                }

                // Check if we can transform this exception into a TimeoutException
                if (e.ContainsExceptionOfType<System.TimeoutException>(out var _)
                    || (e is TaskCanceledException && requestTimeout < elapsedTime))
                {
                    // A TaskCanceledException counts as a timeout only when more than the timeout
                    // has elapsed, e.g. a 30 s timeout and 30.02 s elapsed; the status string
                    // passed here is also a key in ServerCommunicationsErrorsAndIds.ErrorsAndIds.
                    throw new CommunicationException(WebExceptionStatus.Timeout.ToString(), e);
                }

                // Check if we can transform this exception into a ConnectFailure
                if (e.GetBaseException() is System.Net.Sockets.SocketException)
                {
                    // GetBaseException returns the innermost exception, so a socket error wrapped
                    // in other exceptions is still reported as ConnectFailure.
                    throw new CommunicationException(WebExceptionStatus.ConnectFailure.ToString(), e);
                }

                // It wasn't possible to map the exception to one of the previous types
                throw new CommunicationException(e);
            }
            finally
            {
                stopWatch.Stop();

                // Running in finally, logging covers sent requests that succeeded, threw or were
                // cancelled; response is still null when the send threw.
                Safe.Action(() => { LogRequestToTelemetry(request, response, stopWatch); }).ExecuteWithSilentErrorHandling("LogRequestToTelemetry");
            }

            if (!response.IsSuccessStatusCode && requestParameters.HandleCommunicationError)
            {
                // Example: a 408 becomes TimeoutException and a 500 becomes
                // InternalServerErrorException, both retried by RetryOnCommunicationError; a 400
                // or 502 falls through to BaseHttpException carrying its status code.
                throw response.StatusCode switch
                {
                    HttpStatusCode.Forbidden => new ForbiddenException(BuildExceptionMessage(response)),
                    HttpStatusCode.Unauthorized => new UnauthorizedException(BuildExceptionMessage(response)),
                    HttpStatusCode.RequestTimeout => new TimeoutException(response.StatusCode,
                        BuildExceptionMessage(response)),
                    HttpStatusCode.GatewayTimeout => new GatewayTimeoutException(response.StatusCode,
                        BuildExceptionMessage(response)),
                    HttpStatusCode.InternalServerError => new InternalServerErrorException(
                        BuildExceptionMessage(response)),
                    HttpStatusCode.NotFound => new NotFoundException(BuildExceptionMessage(response)),
                    _ => new BaseHttpException(response.StatusCode, BuildExceptionMessage(response)),
                };
            }

            return response;
        }
        
        /// <summary>
        /// A new message is built on every call, which the retry depends on, because an
        /// HttpRequestMessage cannot be sent twice.
        /// </summary>
        private static CustomHttpRequestMessage BuildRequest(HttpMethod method, HttpRequestParameters requestParameters)
        {
            var request = new CustomHttpRequestMessage(method, requestParameters.Uri, requestParameters.AllowUntrustedCertificates);

            if (requestParameters.RequestBody != null)
            {
                // A byte[] body is sent raw as application/octet-stream while still asking for a
                // JSON reply; any other object is serialized to UTF-8 JSON with null properties
                // left out, e.g. { Name = "a", Id = null } is sent as {"Name":"a"}.
                if (requestParameters.RequestBody is byte[] body)
                {
                    var byteStream = new MemoryStream(body);
                    request.Content = new StreamContent(byteStream);
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/octet-stream");
                    request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                }
                else
                {
                    // this encoding is recommended for Mime Header https://docs.microsoft.com/en-us/dotnet/api/system.net.http.stringcontent.-ctor?view=net-6.0#system-net-http-stringcontent-ctor(system-string-system-text-encoding-system-string)
                    request.Content = new StringContent(
                        JsonConvert.SerializeObject(
                            requestParameters.RequestBody,
                            new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }
                        ), Encoding.UTF8, "application/json");
                }
            }

            // Headers go into the request headers, which reject content headers such as
            // Content-Type; those come only from the body handling above.
            if (requestParameters.RequestHeaders != null)
            {
                foreach (var header in requestParameters.RequestHeaders)
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }

            return request;
        }

        /// <summary>
        /// Log properties and duration of a request into the request telemetry
        /// </summary>
        private void LogRequestToTelemetry(HttpRequestMessage request, HttpResponseMessage? response, Stopwatch stopWatch)
        {
            // A missing response, after a failed or cancelled send, is logged as success = false.
            var telemetryProperties = new Dictionary<string, object>
            {
                 { "url", request.RequestUri! },
                 { "method", request.Method },
                 { "duration", stopWatch.ElapsedMilliseconds },
                 { "headers", MapHeadersToString(request) },
                 { "success", response?.IsSuccessStatusCode ?? false }
            };

            // For non successful requests, also add the response details
            if (response?.IsSuccessStatusCode == false)
            {
                telemetryProperties.Add("response", response.ToString()!);
            }

            Tracer.AddEvent(LogLevel.Debug, "HttpClient.InnerMakeRequest", telemetryProperties);
        }

        /// <summary>
        /// Map headers to telemetry tags
        /// </summary>
        private static string MapHeadersToString(HttpRequestMessage req)
        {
            var headersToLog = new List<string>();

            if (req.Headers != null)
            {
                // Authorization and x-api-key are matched by exact name and logged as the bare
                // key, leaving out their values; every other request header is logged as
                // key=value.
                headersToLog = headersToLog.Concat(req.Headers.ToDictionary().
                    Select(kv => kv.Key == "Authorization" || kv.Key == "x-api-key" ? kv.Key : kv.Key + "=" + kv.Value
                    )).ToList();
            }

            if (req.Content != null && req.Content.Headers != null)
            {
                headersToLog = headersToLog.Concat(req.Content.Headers.ToDictionary().
                Select(kv => kv.Key + "=" + kv.Value
                    )).ToList();
            }

            return string.Join(HeadersSeparator, headersToLog);
        }

        private static string BuildExceptionMessage(HttpResponseMessage response)
        {
            string? title;
            try
            {
                // Blocks on the response body to read the server's JSON title. An empty body
                // deserializes to null, so title is null and adds nothing to the text; a body that
                // is not valid JSON gives an empty title.
                title = JsonConvert.DeserializeObject<ExceptionMessage>(response.Content.ReadAsStringAsync().Result)?.Title;
            }
            catch (JsonException) //if it is not a ExceptionMessage 
            {
                title = string.Empty;
            }

            if (!string.IsNullOrEmpty(response.ReasonPhrase))
            {
                // Example: a 404 with reason "Not Found" and body {"title":"Module missing"} gives
                // "Http Error Code: 404 - Not Found. Module missing"; without a reason phrase it
                // is "Http Error Code: 404. Module missing".
                return $"Http Error Code: {(int) response.StatusCode} - {response.ReasonPhrase}. {title}";
            }
            return $"Http Error Code: {(int) response.StatusCode}. {title}";
        }
    }
}
