using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BridaNia.Telemetry.Events;
using BridaNia.Telemetry.Extensions;

namespace BridaNia.Telemetry
{
    /// <summary>
    /// What the tools that hold a telemetry client call on it.
    /// </summary>
    public interface ITelemetry
    {
        Guid Notify(TelemetryEvent evt, APIEnvironment environment, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable);

        Guid NotifyNow(TelemetryEvent evt, APIEnvironment environment, out Exception exception, Component? component = null, Guid? RelatedEventId = null, Extension[] ext = null, object custom = null, string componentVersion = null, Channel channel = Channel.Stable);

        Task<string> UploadFile(Guid relatedEventId, EventType relatedEventType, byte[] data, string filename, APIEnvironment environment);

        string UploadFileSync(Guid relatedEventId, byte[] data, string filename, APIEnvironment environment);

        TelemetryOperation StartOperation(string operationName, string operationId = null);

        void StopOperation(TelemetryOperation operation, APIEnvironment environment, bool success, string result, Dictionary<string, string> extraInfo, Extension[] ext = null, Channel channel = Channel.Stable);

        void Flush();
    }

    /// <summary>
    /// An event that folds repeated occurrences into one message: the count and the time from the
    /// first to the last are filled in when it is sent.
    /// </summary>
    public interface ITelemetryBulkEvent
    {
        int Count { get; set; }
        int TotalDurationMilliseconds { get; set; }
    }

    public interface ITelemetryBulkEvent<T> : ITelemetryBulkEvent
    {
    }

    /// <summary>
    /// Marks an event that reports an error or a hang.
    /// </summary>
    public interface ITelemetryErrorEvent
    {
    }
}
