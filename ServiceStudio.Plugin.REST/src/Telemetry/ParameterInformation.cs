/*
 * Describes one REST parameter for telemetry as its name, a display text for its data type, its
 * content type and its placement. The four-argument constructor chains to the three-argument one
 * and then adds the content type, so a parameter built with three arguments keeps ContentType
 * null. The JsonProperty attributes fix the serialized names.
 */
using Newtonsoft.Json;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST.Telemetry
{
    internal class ParameterInformation
    {
        [JsonProperty("Name")]
        public string Name { get; private set; }

        [JsonProperty("DataType")]
        public string DataType { get; private set; }

        [JsonProperty("ContentType")]
        public string ContentType { get; private set; }

        [JsonProperty("Placement")]
        public string Placement { get; private set; }

        public ParameterInformation(string name, ICustomObjectWithType dataType, string contentType, string transferedIn) : this(name, dataType, transferedIn)
        {
            ContentType = contentType;
        }

        public ParameterInformation(string name, ICustomObjectWithType type, string transferedIn)
        {
            Name = name;
            DataType = GetTypeDisplayName(type);
            Placement = transferedIn;
        }

        /// <summary>
        /// Structures show as "Structure: " plus their name. Lists show as "List of " plus the
        /// element structure's name or, when the element is not a structure, the element's kind.
        /// Anything else shows its kind name. For example, a list of a structure named Order gives
        /// "List of Order".
        /// </summary>
        private string GetTypeDisplayName(ICustomObjectWithType type)
        {
            var modelType = type.Type;
            switch (modelType.TypeKind)
            {
                case BridaNia.Model.Plugins.TypeKind.Structure:
                    return $"Structure: {((ICustomStructure)modelType)?.Name}";
                case BridaNia.Model.Plugins.TypeKind.List:
                    var customStructure = modelType.ListElementType as ICustomStructure;
                    var name = customStructure != null ? customStructure.Name : modelType.ListElementType.TypeKind.ToString();
                    return $"List of {name}";
                default:
                    return modelType.TypeKind.ToString();
            }
        }
    }
}
