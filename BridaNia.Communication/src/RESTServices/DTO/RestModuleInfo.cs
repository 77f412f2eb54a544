/*
 * Module data from REST services: the module, its application, its last version and a signature.
 * The _embedded.* property names point into nested JSON, and keys pass through ObjectKeyConverter.
 */
using Newtonsoft.Json;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using System;

namespace BridaNia.Communication.RESTServices.DTO
{
    public class RestModuleApplicationInfo
    {
        /// <summary>
        /// Read from a JSON string through ObjectKey.Parse.
        /// </summary>
        [JsonConverter(typeof(DTO.ObjectKeyConverter))]
        public ObjectKey Key { get; set; }
        public string Name { get; set; }
    }

    public class RestModuleInfo
    {
        [JsonConverter(typeof(DTO.ObjectKeyConverter))]
        public ObjectKey Key { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a missing or null value stays null rather than becoming 0.
        /// </summary>
        public int? PublishedVersionId { get; set; }

        [JsonProperty(propertyName: "_embedded.application")]
        public RestModuleApplicationInfo Application { get; set; }

        [JsonProperty(propertyName: "_embedded.lastVersion")]
        public RestModuleVersionInfo LastVersion { get; set; }
    }

    public class ModuleSignature
    {
        /// <summary>
        /// Json.NET reads and writes a byte array as a base64 string.
        /// </summary>
        public Byte[] Signature { get; set; }
    }

    public class RestModuleVersionInfo
    {
        public int VersionId { get; set; }

        public int VersionNumber { get; set; }

        public string UploaderUsername { get; set; }

        public DateTime UploadedDate { get; set; }
    }
}
