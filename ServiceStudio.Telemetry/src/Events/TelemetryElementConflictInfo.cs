/*
 * A flat record of one merge conflict, describing the conflicting property, the object that owns
 * it and that object's parent. TelemetryMergeUnitConflicts holds a sequence of these.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryElementConflictInfo {
        [JsonProperty("conflictType")]
        public string ConflictType;
        /// <summary>
        /// A sequence of pairs rather than a dictionary, so keys may repeat and their order is
        /// kept. Json.NET writes each pair as an object with Key and Value.
        /// </summary>
        [JsonProperty("custom")]
        public IEnumerable<KeyValuePair<string, string>> Custom;
        [JsonProperty("propertyName")]
        public string PropertyName;
        /// <summary>
        /// The JSON key is "propertyPairName" while the field is PropertyPairTypeName, and
        /// consumers of the data see only the key.
        /// </summary>
        [JsonProperty("propertyPairName")]
        public string PropertyPairTypeName;
        [JsonProperty("isActualObjectProperty")]
        public bool IsActualObjectProperty;
        [JsonProperty("propertyDifference")]
        public string PropertyDifference;
        [JsonProperty("objectKey")]
        public string ObjectKey;
        [JsonProperty("objectTypeName")]
        public string ObjectTypeName;
        [JsonProperty("objectDisplayName")]
        public string ObjectDisplayName;
        [JsonProperty("objectDifference")]
        public string ObjectDifference;
        [JsonProperty("matchType")]
        public string MatchType;
        [JsonProperty("isMatchWithSameKey")]
        public bool IsMatchWithSameKey;
        [JsonProperty("parentKey")]
        public string ParentKey;
        [JsonProperty("parentObjectTypeName")]
        public string ParentObjectTypeName;
        [JsonProperty("parentDisplayName")]
        public string ParentDisplayName;
        [JsonProperty("parentDifference")]
        public string ParentDifference;
    }
}
