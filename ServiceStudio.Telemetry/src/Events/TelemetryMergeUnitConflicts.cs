/*
 * A per-element conflict summary: counts for each conflict category plus the detailed
 * TelemetryElementConflictInfo records. The merge event holds a list of these.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryMergeUnitConflicts {
        [JsonProperty("element")]
        public string Element;
        /// <summary>
        /// Written under "hasConflicts" even though the field is StartedInConflict, so renaming the
        /// field does not change the key.
        /// </summary>
        [JsonProperty("hasConflicts")]
        public bool StartedInConflict;
        /// <summary>
        /// Conflicts is a separate count; nothing here makes it equal the sum of the category
        /// counts below.
        /// </summary>
        [JsonProperty("conflicts")]
        public int Conflicts;
        [JsonProperty("textualConflicts")]
        public int TextualConflicts;
        [JsonProperty("removedAndChangedConflicts")]
        public int RemovedAndChangedConflicts;
        [JsonProperty("collectionOrderConflicts")]
        public int CollectionOrderConflicts;
        [JsonProperty("extraConflicts")]
        public int ExtraConflicts;
        [JsonProperty("unknownConflicts")]
        public int UnknownConflicts;
        [JsonProperty("elementConflictInfos")]
        public IEnumerable<TelemetryElementConflictInfo> ElementConflictInfos;
    }
}
