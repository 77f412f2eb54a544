/*
 * Builds messages from events and stamps each one with the component, version, activation codes,
 * serial numbers, installer id and session id. Notify pushes messages onto per-environment
 * subjects for later publishing. NotifyNow posts them immediately and reports any error.
 * NotifyBulk folds consecutive events of one category into a single pending message guarded by
 * bulkEventsLockObj. SendPendingBulkEvents writes that message's count and duration and queues it;
 * it runs whenever the category changes and before every queued Notify. Each method returns the
 * message EventId, or Guid.Empty when the event is filtered out.
 */
namespace BridaNia.Telemetry {
    using Events;
    using Extensions;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using N = Newtonsoft.Json;

    public partial class Telemetry : ITelemetry {
        /// <summary>
        /// Any environment other than Prod selects the Dev configuration, as in every public
        /// overload here.
        /// </summary>
        public System.Guid NotifyBulk<T>(ITelemetryBulkEvent<T> evt, string category, APIEnvironment environment, Component? component = null, System.Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, Channel channel = Channel.Stable) where T : TelemetryEvent, ITelemetryBulkEvent<T> {
            return NotifyBulk<T>(evt, category, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev, component, RelatedEventId, ext, custom, channel);
        }

        internal System.Guid NotifyBulk<T>(ITelemetryBulkEvent<T> evt, string category, EnvironmentConfiguration configuration, Component? component, System.Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, Channel channel = Channel.Stable) where T : TelemetryEvent, ITelemetryBulkEvent<T> {
            // If the bulk event is not also a TelemetryEvent, nothing is recorded and Guid.Empty
            // is returned.
            if (!(evt is TelemetryEvent telemetryEvent))
                return System.Guid.Empty;

            if(!ShouldCollectEvent(telemetryEvent.EvtType, telemetryEvent.RelatedEventType))
                return System.Guid.Empty;
            // All reads and writes of bulkEventData happen under this lock, shared with
            // SendPendingBulkEvents.
            lock (bulkEventsLockObj) {

                // The first call creates state with no Message, so the next condition always
                // starts a fresh aggregate.
                if (bulkEventData == null) {
                    bulkEventData = new BulkTelemetryEventData(category, configuration);
                }
                // A new aggregate starts when there is no pending message or the category changed.
                // Example with categories A, A, B: the first A starts with count 1; the second A
                // reaches the else branch, making count 2 and moving EndDateTime; B flushes the A
                // message with Count 2 and starts fresh. For same-category calls, the
                // configuration from the first call is kept.
                if (bulkEventData.Message == null || category != bulkEventData.Category) {
                    SendPendingBulkEvents();
                    bulkEventData = new BulkTelemetryEventData(category, configuration) {
                        Message = new TelemetryMessage(component ?? this.component, componentVersion, getActivationCodes(), getSerialNumbers(), installerId, sessionId, telemetryEvent, RelatedEventId, ext, custom, channel) };
                }
                else {
                    // Only the latest event's message is kept. Earlier events in the run survive
                    // only as the count and the time span.
                    bulkEventData.Message = new TelemetryMessage(component ?? this.component, componentVersion, getActivationCodes(), getSerialNumbers(), installerId, sessionId, telemetryEvent, RelatedEventId, ext, custom, channel);
                    bulkEventData.EndDateTime = DateTime.UtcNow;
                    bulkEventData.CallsCount += 1;
                }

                return bulkEventData.Message.EventId;
            }
        }

        /// <summary>
        /// Pending aggregate of consecutive bulk calls. Both timestamps start at creation, so a
        /// single call reports a duration near 0 ms.
        /// </summary>
        private class BulkTelemetryEventData {
            public TelemetryMessage Message;
            public EnvironmentConfiguration Configuration;
            public string Category;
            public DateTime StartDateTime;
            public DateTime EndDateTime;
            public int CallsCount;

            public BulkTelemetryEventData(string category, EnvironmentConfiguration configuration) {
                StartDateTime = DateTime.UtcNow;
                EndDateTime = DateTime.UtcNow;
                Category = category;
                Configuration = configuration;
                CallsCount = 1;
            }
        }
        private readonly object bulkEventsLockObj = new object();

        private BulkTelemetryEventData bulkEventData = null;

        /// <summary>
        /// An event passes if usage collection is on, or if its type or related type is in
        /// NonUsageDataEvents. The default "" for relatedEventType matches nothing in that list.
        /// </summary>
        private bool ShouldCollectEvent(string eventType, string relatedEventType = "") {
            return isUsageDataCollectionEnabled ||
                   NonUsageDataEvents.Contains(eventType) ||
                   NonUsageDataEvents.Contains(relatedEventType);
        }

        /// <summary>
        /// Only Dev goes to the Dev subject; every other environment goes to Prod. Queuing does not
        /// wait for the message to be sent.
        /// </summary>
        private Guid AddMsgToQueue(TelemetryGenericMessage msg, EnvironmentConfiguration configuration) {
            if (configuration.Environment == APIEnvironment.Dev)
                this.messagesDev.OnNext(msg);
            else
                this.messagesProd.OnNext(msg);

            return msg.EventId;
        }

        public Guid Notify(TelemetryEvent evt, APIEnvironment environment, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            return Notify(evt, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev, component, RelatedEventId, ext, custom, componentVersion, channel);
        }

        /// <summary>
        /// A null componentVersion falls back to the instance version. NotifyBulk always uses the
        /// instance version.
        /// </summary>
        internal Guid Notify(TelemetryEvent evt, EnvironmentConfiguration configuration, Component? component, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            var msg = new TelemetryMessage(component ?? this.component, componentVersion ?? this.componentVersion, getActivationCodes(), getSerialNumbers(), installerId, sessionId, evt, RelatedEventId, ext, custom, channel);
            return InnerNotify(msg, configuration);
        }

        /// <summary>
        /// JObject.Parse throws on malformed JSON or on JSON that is not an object. The parsed
        /// object is then sent as an untyped event with an explicit event type.
        /// </summary>
        public Guid Notify(string evtJson, string eventType, APIEnvironment environment, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            var evtObj = JObject.Parse(evtJson);

            return Notify(evtObj, eventType, environment, component, RelatedEventId, ext, custom, componentVersion, channel);
        }

        public Guid Notify(object evt, string eventType, APIEnvironment environment, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            return Notify(evt, eventType, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev, component, RelatedEventId, ext, custom, componentVersion, channel);
        }

        /// <summary>
        /// Wraps an arbitrary object plus its event-type string, rather than a typed
        /// TelemetryEvent.
        /// </summary>
        internal Guid Notify(object evt, string eventType, EnvironmentConfiguration configuration, Component? component, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            var msg = new TelemetryObjectMessage(component ?? this.component, componentVersion ?? this.componentVersion, getActivationCodes(), getSerialNumbers(), installerId, sessionId, evt, eventType, RelatedEventId, ext, custom, channel);
            return InnerNotify(msg, configuration); 
        }

        public Guid NotifyNow(TelemetryEvent evt, APIEnvironment environment, out Exception exception, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            return NotifyNow(evt, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev, out exception, component, RelatedEventId, ext, custom, componentVersion, channel);
        }

        /// <summary>
        /// Sends right away instead of queuing. Any failure is reported through exception, and the
        /// returned id is Guid.Empty.
        /// </summary>
        internal Guid NotifyNow(TelemetryEvent evt, EnvironmentConfiguration configuration, out Exception exception, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            var msg = new TelemetryMessage(component ?? this.component, componentVersion ?? this.componentVersion, getActivationCodes(), getSerialNumbers(), installerId, sessionId, evt, RelatedEventId, ext, custom, channel);

            return InnerNotifyNow(msg, configuration, out exception);
        }

        /// <summary>
        /// This path discards the publish exception; failure shows only as a Guid.Empty result.
        /// </summary>
        public Guid NotifyNow(string evtJson, string eventType, APIEnvironment environment, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            var evtObj = JObject.Parse(evtJson);

            return NotifyNow(evtObj, eventType, environment, component, RelatedEventId, ext, custom, componentVersion, channel);
        }

        public Guid NotifyNow(object evt, string eventType, APIEnvironment environment, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            return NotifyNow(evt, eventType, environment == APIEnvironment.Prod ? environmentConfigurationProd : environmentConfigurationDev, component, RelatedEventId, ext, custom, componentVersion, channel);
        }

        internal Guid NotifyNow(object evt, string eventType, EnvironmentConfiguration configuration, Component? component, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable) {
            var msg = new TelemetryObjectMessage(component ?? this.component, componentVersion ?? this.componentVersion, getActivationCodes(), getSerialNumbers(), installerId, sessionId, evt, eventType, RelatedEventId, ext, custom, channel);

            return InnerNotifyNow(msg, configuration, out _);
        }

        /// <summary>
        /// Pending bulk events are queued first, so they stay ahead of this message. This flush
        /// happens even when the message itself is then filtered out.
        /// </summary>
        private Guid InnerNotify(TelemetryGenericMessage msg, EnvironmentConfiguration configuration) {
            SendPendingBulkEvents();

            if(!ShouldCollectEvent(msg.EventType, msg.RelatedEventType))
                return System.Guid.Empty;

            return AddMsgToQueue(msg, configuration);
        }

        /// <summary>
        /// MessagePublished is raised before sending, whatever the outcome. Without retries,
        /// PublishMessages has already finished the HTTP call when it returns, so the error handler
        /// runs before exception is assigned.
        /// </summary>
        private Guid InnerNotifyNow(TelemetryGenericMessage msg, EnvironmentConfiguration configuration, out Exception exception) {
            if(!ShouldCollectEvent(msg.EventType, msg.RelatedEventType)) {
                exception = null;
                return System.Guid.Empty;
            }
            
            Exception error = null;
            MessagePublished?.Invoke(msg);
            {
                if (maxRetries.HasValue) {
                    // Publish with retry mechanism
                    PublishMessagesWithRetry(new[] { msg }, configuration).Subscribe(_ => {}, e => error = e);
                } else {
                    // Publish without retry
                    PublishMessages(new[] { msg }, configuration).Subscribe(_ => {}, e => error = e);
                }
            }
            exception = error;
            return error == null ? msg.EventId : System.Guid.Empty;
        }

        /// <summary>
        /// Fills the pending bulk event before queuing it. The duration is the span from the first
        /// to the last call: a start at 10:00:00.000 and an end at 10:00:02.500 give 2500 ms. Count
        /// is the number of calls folded in.
        /// </summary>
        private void SendPendingBulkEvents() {
            lock (bulkEventsLockObj) {
                if (bulkEventData != null && bulkEventData.Message != null) {
                    var bulkEvent = (ITelemetryBulkEvent)bulkEventData.Message.Domain;
                    bulkEvent.TotalDurationMilliseconds = (int)(bulkEventData.EndDateTime - bulkEventData.StartDateTime).TotalMilliseconds;
                    bulkEvent.Count = bulkEventData.CallsCount;
                    if (bulkEventData.Configuration.Environment == APIEnvironment.Dev)
                        this.messagesDev.OnNext(bulkEventData.Message);
                    else
                        this.messagesProd.OnNext(bulkEventData.Message);
                    // Clearing Category and Message makes the next NotifyBulk start a new
                    // aggregate, and stops a later flush from sending the same message twice.
                    bulkEventData.Category = null;
                    bulkEventData.Message = null;
                }
            }
        }
    }
}
