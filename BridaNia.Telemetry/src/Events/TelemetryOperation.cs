/*
 * Times a named operation with a System.Diagnostics.Activity: StartOperation starts it and records
 * its start time and ids, and EndOperation stops it and records outcome and duration. EndOperation
 * uses the stored activity, so calling it without a prior StartOperation throws
 * NullReferenceException.
 */
using System;
using System.Diagnostics;

using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    public class TelemetryOperation : TelemetryEvent
    {
        [JsonProperty("ver")] private const string Version = "0.2";

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("success")]
        public bool Success;

        [JsonProperty("result")]
        public string Result;

        [JsonProperty("duration")]
        public TimeSpan Duration;

        [JsonProperty("start")]
        public DateTime Start;

        [JsonProperty("end")]
        public DateTime End;

        [JsonProperty("corrId")]
        public string CorrelationId;

        [JsonProperty("rootId")]
        public string RootId;

        [JsonProperty("operationId")]
        public string OperationId;

        private Activity activity;

        public TelemetryOperation() : base(EventType.Operation)
        { }

        public void StartOperation()
        {
            this.activity = new Activity(Name);
            this.activity.Start();

            Start = this.activity.StartTimeUtc;

            // If another Activity is current when this one starts, it becomes that activity's
            // child, so RootId is shared with the outer activity.
            CorrelationId = activity.Id;
            RootId = activity.RootId;
        }

        public void EndOperation(bool success, string result)
        {
            this.activity.Stop();

            Success = success;
            Result = result;
            Duration = this.activity.Duration;
            // End is computed from Start plus the measured duration, not read from the clock: a
            // start of 10:00:00 with 1.5 s gives 10:00:01.5.
            End = Start.Add(Duration);
        }
    }
}
