/*
 * Carries the fields of one application as read from a JSON response, mapping the service's field
 * names onto shorter member names.
 */
using Newtonsoft.Json;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;

namespace BridaNia.Communication.RESTServices.DTO;

public class ApplicationInfo
{
    [JsonProperty("ApplicationKey")]
    public ObjectKey Key;

    [JsonProperty("ApplicationName")]
    public string Name;

    [JsonProperty("ApplicationDescription")]
    public string Description;

    /// <summary>
    /// Has no attribute, so it binds to a JSON field named RuntimeKind.
    /// </summary>
    public SegmentationKind RuntimeKind;

    [JsonConverter(typeof(NestedJsonPathConverter), "Value")]
    public string ExtensibilityConfiguration;
}
