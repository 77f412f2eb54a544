/*
 * Data shapes for REST payloads, mapped to JSON through Newtonsoft attributes. An AppInfo holds a
 * database under the "_embedded" key; that DatabaseInfo lists ApplicationInfo entries, and each
 * application carries module and extension arrays. EntityRecordInfo is the record body the
 * edit-data client sends and reads back, with its attributes as string key/value pairs.
 * EditDataOperationReport is the result type that client parses from its responses.
 */
using Newtonsoft.Json;
using BridaNia.ObjectKeys;
using BridaNia.Communication.RESTServices.DTO;

namespace BridaNia.Communication.RESTServices.DTO
{
    public class AppInfo
    {
        /// <summary>
        /// Ignore makes a JSON null leave the flag at false instead of failing to convert null to
        /// bool.
        /// </summary>
        [JsonProperty(PropertyName = "pwaEnabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool PWAEnabled { get; set; }

        public string DatabaseId { get; set; }

        [JsonProperty("_embedded")]
        public AppInfoEmbeded Embedded { get; set; }

    }

    public class AppInfoEmbeded
    {
        public DatabaseInfo Database { get; set; }

    }

    public class ApplicationInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Kind { get; set; }
        /// <summary>
        /// ObjectKey is read and written through ObjectKeyConverter.
        /// </summary>
        [JsonConverter(typeof(ObjectKeyConverter))]
        public ObjectKey Key { get; set; }
        public bool IsOffline { get; set; }

        public RestModuleInfo[] Modules { get; set; }

        public RestExtensionInfo[] Extensions { get; set; }

        public string ApplicationUrl { get; set; }
    }

    public class DatabaseInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ProviderName { get; set; }

        /// <summary>
        /// Plain Newtonsoft name matching treats this dotted name as one literal key, not as
        /// applications nested inside _embedded.
        /// </summary>
        [JsonProperty("_embedded.applications")]
        public ApplicationInfo[] Applications { get; set; }
    }

    public class AssociateDatabaseInfo
    {
        [JsonProperty("DatabaseId")]
        public string DatabaseId { get; set; }
    }

    public class EditDataOperationReport
    {
        [JsonProperty("recordId")]
        public string RecordId { get; set; }

        [JsonProperty("clientRecordId")]
        public string ClientRecordId { get; set; }

        /// <summary>
        /// Status is read and written as the enum member's name rather than its number.
        /// </summary>
        [JsonProperty("status"), JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EditDataOperationStatus Status { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }
    public class EntityAttributeInfo
    {
        [JsonProperty("key")]
        public string Key { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class EntityRecordInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("attributes")]
        public EntityAttributeInfo[] EntityAttributesInfo { get; set; }
    }

    public class RestExtensionInfo
    {
        [JsonConverter(typeof(ObjectKeyConverter))]
        public ObjectKey Key { get; set; }

        public string Name { get; set; }

    }
}
