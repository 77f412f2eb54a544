/*
 * A merge event whose payload is a tree. ElementsWithDifferences holds unit elements, which hold
 * child elements; those hold properties, whose text conflicts hold line ranges. Alongside the tree
 * sit per-element conflict counters, element-kind counts, three eSpace snapshots, and timing and
 * modal counters. The constructor fixes the type to Merge.
 */
using Newtonsoft.Json;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using BridaNia.Telemetry.Extensions;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryMergeOperation : TelemetryEvent {
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.3";

        [JsonProperty("id")]
        public Guid Id;
        [JsonProperty("start")]
        public DateTime StartTime;
        [JsonProperty("duration")]
        public long Duration;
        /// <summary>
        /// Kind, Type, Result and MergeAfterOpenedFrom are raw bytes, so they are written as
        /// numbers with no names attached.
        /// </summary>
        [JsonProperty("kind")]
        public byte Kind;
        [JsonProperty("type")]
        public byte Type;
        [JsonProperty("result")]
        public byte Result;
        [JsonProperty("mergeAfterOpenedFrom")]
        public byte MergeAfterOpenedFrom;
        [JsonProperty("error")]
        public string ErrorMessage;
        [JsonProperty("elementsWithDifferences")]
        public List<TelemetryMergeUnitElement> ElementsWithDifferences;
        [JsonProperty("buildMatchTreeDuration")]
        public long BuildMatchTreeDuration;
        [JsonProperty("applyMergeDuration")]
        public long ApplyMergeDuration;
        [JsonProperty("mergeEditorDisplayedDuration")]
        public long MergeEditorDisplayedDuration;
        [JsonProperty("eSpaceName")]
        public string ESpaceName;
        [JsonProperty("elementsKind")]
        public List<TelemetryESpaceElement> ElementsKindCounter;
        [JsonProperty("isFrom1CP")]
        public bool IsFrom1CP;
        [JsonProperty("tryAutomaticMerge")]
        public bool TryAutomaticMerge;
        /// <summary>
        /// Nullable, which leaves a third, unset state distinct from true and false.
        /// </summary>
        [JsonProperty("recoverPreviousMerge")]
        public bool? RecoverPreviousMerge;
        [JsonProperty("enabledFeatures")]
        public IEnumerable<string> EnabledFeatures;
        /// <summary>
        /// The four modal counters are independent ints; nothing here makes accept, local and
        /// cancel add up to the display count.
        /// </summary>
        [JsonProperty("goToConflictModalDisplayCount")]
        public int GoToConflictModalDisplayCount;
        [JsonProperty("goToConflictModalAcceptCount")]
        public int GoToConflictModalAcceptCount;
        [JsonProperty("goToConflictModalSolvedWithLocalCount")]
        public int GoToConflictModalSolvedWithLocalCount;
        [JsonProperty("goToConflictModalCancelCount")]
        public int GoToConflictModalCancelCount;
        [JsonProperty("mergeUnitElementsWithConflicts")]
        public List<TelemetryMergeUnitConflicts> MergeUnitElementsWithConflicts;
        /// <summary>
        /// The three snapshots share one type whose fields have no JsonProperty keys, so their keys
        /// follow the field names under the serializer's naming.
        /// </summary>
        [JsonProperty("localESpaceInfo")]
        public TelemetryMergeESpaceInfo LocalESpaceInfo;
        [JsonProperty("foreignESpaceInfo")]
        public TelemetryMergeESpaceInfo ForeignESpaceInfo;
        [JsonProperty("baseESpaceInfo")]
        public TelemetryMergeESpaceInfo BaseESpaceInfo;
        
        public TelemetryMergeOperation() : base(EventType.Merge) { }
    }
}
