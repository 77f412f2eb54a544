/*
 * Builds the JSON envelope that wraps each telemetry payload: the constructor stamps the time, the
 * UTC offset, a fresh event id and a process-wide sequence number, copies the identity fields, and
 * turns the extension array into a dictionary keyed by each extension's type. TelemetryMessage
 * takes the event type and related type from a TelemetryEvent payload, while
 * TelemetryObjectMessage accepts any object with an explicit type string. Serialize writes the
 * whole envelope, and SerializeDomain and SerializeCustom each write one part, all with null
 * members left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Newtonsoft.Json;

namespace BridaNia.Telemetry
{
    public abstract class TelemetryGenericMessage
    {
        [JsonProperty("ver")] private const string Version = "0.2";

        // Envelope metadata - mandatory for every event
        [JsonProperty("utcTime")]
        public DateTime UTCTime;

        [JsonProperty("utcOffset")]
        public string UTCOffset;

        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty("comp")]
        public Component Component;

        [JsonProperty("compVer")]
        public string ComponentVersion;

        [JsonProperty("activationCode")]
        public string[] ActivationCode;

        [JsonProperty("serialNumber")]
        public string[] SerialNumber;

        [JsonProperty("installerId")]
        public string InstallerId;

        [JsonProperty("evtType")]
        public string EventType;

        [JsonProperty("locale")]
        public string Locale;

        [JsonProperty("evtId")]
        public Guid EventId;

        // - mandatory for follow-on events
        [JsonProperty("relEvtId")]
        public Guid? RelatedEventId;

        /// <summary>
        /// Kept out of the JSON; set from the payload's related type by TelemetryMessage and to an
        /// empty string by TelemetryObjectMessage.
        /// </summary>
        [JsonIgnore]
        internal string RelatedEventType;

        // Each session will have a number of events associated,
        // with attributes about the context in which the event is being generated.
        [JsonProperty("sesId")]
        public string SessionId;

        // A sequential number to order the event list for this related event ID and session ID
        [JsonProperty("o")]
        public int Order;

        /// <summary>
        /// Holds the payload; for TelemetryMessage it is the TelemetryEvent itself, whose type
        /// fields are JsonIgnore'd and so not repeated inside it.
        /// </summary>
        [JsonProperty("domain")]
        public object Domain;

        [JsonProperty("exts", NullValueHandling= NullValueHandling.Ignore)]
        public Dictionary<string, Extensions.Extension> Extensions;

        [JsonProperty("custom", NullValueHandling= NullValueHandling.Ignore)]
        public object Custom;

        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty("channel")]
        public readonly Channel Channel;  // at the end so it's easy to manage in JSON format

        /// <summary>
        /// Static, so one counter is shared by all messages of every subclass in the process, not
        /// per session or related event; the first message gets 1.
        /// </summary>
        private static int orderNumber = 0;

        protected TelemetryGenericMessage(Component componentId,
                                          string componentVersion,
                                          string[] activationCodes,
                                          string[] serialNumbers,
                                          string installerId,
                                          string sessionId,
                                          object domain,
                                          string eventType,
                                          Guid? relatedEventId = null,
                                          string relatedEventType = null,
                                          Extensions.Extension[] extensions = null,
                                          object custom = null,
                                          Channel channel = Channel.Stable)
        {
            UTCTime = DateTime.UtcNow;
            // Offset of local time from UTC at construction, in TimeSpan.ToString form, such as
            // "02:00:00" or "-05:00:00".
            UTCOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).ToString();

            Component = componentId;
            ComponentVersion = componentVersion;
            ActivationCode = activationCodes;
            SerialNumber = serialNumbers;
            InstallerId = installerId;

            SessionId = sessionId;
            EventType = eventType;
            Domain = domain;

            EventId = Guid.NewGuid();
            if (extensions != null)
            {
                // Null entries, such as those TryGetExtension can return, are skipped. Two
                // extensions of the same type share a key and make ToDictionary throw
                // ArgumentException, so pass at most one of each.
                Extensions = extensions.Where(ext => (ext != null)).ToDictionary(
                    ext => ext.ExtType,
                    ext => ext
                    );
            }
            if (relatedEventId != null)
            {
                RelatedEventId = relatedEventId;
            }

            if (relatedEventType != null)
            {
                RelatedEventType = relatedEventType;
            }

            Custom = custom;
            Channel = channel;

            // Interlocked makes the increment atomic, so concurrent constructors each get a
            // distinct number; after int.MaxValue it wraps to int.MinValue.
            Order = Interlocked.Increment(ref orderNumber);
        }

		/// <summary>
		/// The settings drop null fields at every nesting level, so unset strings and nullable
		/// flags in the payload and extensions are left out rather than written as null.
		/// </summary>
		public string Serialize()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, SerializerSettings);
        }

        public string SerializeDomain()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(Domain, SerializerSettings);
        }

        public string SerializeCustom()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(Custom, SerializerSettings);
        }

        /// <summary>
        /// A new settings object is built on each access, so the three serialize methods share no
        /// state.
        /// </summary>
        private Newtonsoft.Json.JsonSerializerSettings SerializerSettings => new Newtonsoft.Json.JsonSerializerSettings
        {
            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
        };
    }

    public class TelemetryMessage : TelemetryGenericMessage
    {
        /// <summary>
        /// Reads EvtType and RelatedEventType from domain while evaluating the base call's
        /// arguments, so a null domain throws NullReferenceException.
        /// </summary>
        public TelemetryMessage(Component componentId,
                                string componentVersion,
                                string[] activationCode,
                                string[] serialNumber,
                                string installerId,
                                string sessionId,
                                Events.TelemetryEvent domain,
                                Guid? relatedEventId = null,
                                Extensions.Extension[] extensions = null,
                                object custom = null,
                                Channel channel = Channel.Stable)
            : base(componentId, componentVersion, activationCode, serialNumber, installerId,
                   sessionId, domain, domain.EvtType, relatedEventId, domain.RelatedEventType, extensions, custom, channel)
        {}

    }

    public class TelemetryObjectMessage : TelemetryGenericMessage
    {
        /// <summary>
        /// Passes an empty related type rather than null, so RelatedEventType ends up as "", the
        /// same as for a TelemetryEvent with no related type.
        /// </summary>
        public TelemetryObjectMessage(Component componentId,
                                      string componentVersion,
                                      string[] activationCodes,
                                      string[] serialNumbers,
                                      string installerId,
                                      string sessionId,
                                      object domain,
                                      string eventType,
                                      Guid? relatedEventId = null,
                                      Extensions.Extension[] extensions = null,
                                      object custom = null,
                                      Channel channel = Channel.Stable)
            : base(componentId, componentVersion, activationCodes, serialNumbers, installerId, sessionId,
                   domain, eventType, relatedEventId, string.Empty, extensions, custom, channel)
        {
        }

    }
}
