/*
 * Sends message batches as one JSON POST to the environment's endpoint. Only a response body of
 * "OK", after trimming and in any case, counts as success. Flush sends pending bulk events,
 * completes both subjects and waits up to 10 seconds per publication pipeline. When maxRetries is
 * set, publishing retries with exponential backoff and raises MaxPublishRetriesReached on giving
 * up; otherwise errors return as failed observables.
 */
namespace BridaNia.Telemetry {
    using Internal;
    using Newtonsoft.Json;
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Text;
    using System.Threading.Tasks;

    public partial class Telemetry : ITelemetry {
        /// <summary>
        /// Every exception, including a flush timeout, is swallowed.
        /// </summary>
        public void Flush() {
            try {
                SendPendingBulkEvents();
                Flush(this.messagesDev, this.publicationsDev);
                Flush(this.messagesProd, this.publicationsProd);
            } catch {}
        }
        
        /// <summary>
        /// Completing the subject lets the publication pipeline finish. The Timeout makes the
        /// blocking Wait give up after 10 seconds by throwing.
        /// </summary>
        private void Flush(Subject<TelemetryGenericMessage> messages, IConnectableObservable<Unit> publications) {
            if (messages.HasObservers) {
                messages.OnCompleted();
                publications.Timeout(TimeSpan.FromSeconds(10)).LastOrDefaultAsync().Wait();
            }
        }

        private static readonly string[] ImmediateFlushableEvents = new string[] { EventType.Error.ToString(), EventType.Hang.ToString(), EventType.FileUpload.ToString(), EventType.UserFeedback.ToString() };

        private IObservable<Unit> PublishMessagesWithRetry(System.Collections.Generic.IEnumerable<TelemetryGenericMessage> messages, EnvironmentConfiguration configuration) {
            if (!maxRetries.HasValue)
                return Observable.Throw<Unit>(new InvalidOperationException("MaxRetries is not set."));

            // Failures are numbered 1 to retryAttempts. Failure k below the limit waits 2^(k-1)
            // times seed ms. With seed 500 and 3 retries: fail, wait 500 ms; fail, wait 1000 ms;
            // the third failure reaches the limit and rethrows. That makes 3 attempts in all.
            int retryAttempts = maxRetries.Value;
            int seed = exponentialBackoffSeedInMs ?? DefaultExponentialBackoffSeedInMs;
            
            // Defer runs a fresh POST on each resubscription. It also turns an exception thrown by
            // PublishMessages into an error that RetryWhen can see.
            return Observable.Defer(() => PublishMessages(messages, configuration))
            .RetryWhen(errors => errors
                .Zip(Observable.Range(1, retryAttempts), (error, retryCount) => new { error, retryCount })
                .SelectMany(retryInfo => {
                    if (retryInfo.retryCount >= retryAttempts) {
                        throw retryInfo.error;
                    }
                    TimeSpan delay = TimeSpan.FromMilliseconds(Math.Pow(2, retryInfo.retryCount - 1) * seed);
                    return Observable.Defer(() => Observable.Timer(delay));
                })
            )
            .Catch<Unit, Exception>(e =>
            {
                // Raised once, when retries are used up, before the error passes on to the
                // subscriber.
                MaxPublishRetriesReached?.Invoke(e);
                return Observable.Throw<Unit>(e);
            });
        }

        /// <summary>
        /// Runs the HTTP call on the thread pool and blocks until it finishes, then returns an
        /// already-completed observable. With retries on, a non-OK body or other failure is thrown
        /// so the retry path sees it.
        /// </summary>
        private IObservable<Unit> PublishMessages(System.Collections.Generic.IEnumerable<TelemetryGenericMessage> messages, EnvironmentConfiguration configuration) {
            try {
                return Task.Run(async () => {
                    var s = SerializeMessages(messages);
                    using (var request = new HttpRequestMessage(HttpMethod.Post, new Uri(GetEndpointUrl(configuration), UriKind.RelativeOrAbsolute))) {
                        using (var content = new StringContent(s, Encoding.UTF8, "application/json")) {
                            request.Content = content;
                            var response = await httpClient.SendAsync(request).ConfigureAwait(false);
                            response.EnsureSuccessStatusCode();
                            var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            if (result.Trim().Equals("OK", StringComparison.InvariantCultureIgnoreCase))
                                return Observable.Return(Unit.Default);
                            
                            Exception exception = new Exception(result);
                            if (!maxRetries.HasValue)
                                return Observable.Throw<Unit>(exception);
                            
                            throw exception;
                        }
                    }
                }).GetAwaiter().GetResult();
            } catch (Exception ex) {
                if (!maxRetries.HasValue)
                    return Observable.Throw<Unit>(ex);
                
                if (IsTimeoutOrTransientIssue(ex)) {
                    // With retries on, timeouts and cancellations count as success, so they are
                    // neither retried nor reported.
                    return Observable.Return(Unit.Default);
                } else {
                    throw; 
                }
            }
        }

        /// <summary>
        /// Uses ContainsExceptionOfType to test for TimeoutException or TaskCanceledException.
        /// </summary>
        static bool IsTimeoutOrTransientIssue(Exception ex) {
            return ex.ContainsExceptionOfType<TimeoutException>() ||
                   ex.ContainsExceptionOfType<TaskCanceledException>();
        }


        /// <summary>
        /// The whole batch becomes one JSON array, with null properties left out.
        /// </summary>
        public string SerializeMessages(System.Collections.Generic.IEnumerable<TelemetryGenericMessage> messages) {
            return JsonConvert.SerializeObject(messages, settings);
        }
    }
}
