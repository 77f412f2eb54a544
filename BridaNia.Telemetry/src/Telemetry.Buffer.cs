namespace BridaNia.Telemetry {
    using Internal;
    using System;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;

    public partial class Telemetry : ITelemetry {
        /// <summary>
        /// Builds the queue of one environment: messages are gathered into batches of bufferSize,
        /// closed early by an error, hang, file upload or feedback event, or after
        /// FlushBufferTimeout. Each batch is published in order off the caller's thread; a batch
        /// that fails is dropped so the queue keeps going. publications completes once the
        /// subject has completed and its last batch is published (see Flush).
        /// </summary>
        private void InitBufferedMessages(ref Subject<TelemetryGenericMessage> messages, ref IConnectableObservable<Unit> publications, EnvironmentConfiguration configuration) {
            messages = new Subject<TelemetryGenericMessage>();
            publications = messages
                .BufferUntil(bufferSize, FlushBufferTimeout, msg => ImmediateFlushableEvents.Contains(msg.EventType), TaskPoolScheduler.Default)
                .Where(batch => batch.Count > 0)
                .ObserveOn(TaskPoolScheduler.Default)
                .Select(batch => Observable.Defer(() => maxRetries.HasValue ? PublishMessagesWithRetry(batch, configuration) : PublishMessages(batch, configuration))
                                           .Catch<Unit, Exception>(_ => Observable.Empty<Unit>()))
                .Concat()
                .Publish();
            publications.Connect();
        }
    }
}
