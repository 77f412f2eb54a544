/*
 * Lets Json.NET read an ObjectKey from a JSON string and write it back as a single value, for
 * properties that name this converter in a JsonConverter attribute.
 */
using Newtonsoft.Json;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;

namespace BridaNia.Communication.RESTServices.DTO
{
    /// <summary>
    /// Converts object keys to and from their JSON string representation.
    /// </summary>
    public class ObjectKeyConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Matches ObjectKey itself, any type ObjectKey can be assigned to, such as object, and
            // any type derived from ObjectKey.
            return objectType.IsAssignableFrom(typeof(ObjectKey)) || typeof(ObjectKey).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The token value is cast to string, so a non-string JSON token fails here before
            // Parse runs.
            return ObjectKey.Parse((string)reader.Value);
        }

        public override bool CanRead => true;

        public override bool CanWrite => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(ObjectKeyUtils.DatabaseValue((ObjectKey)value));
        }
    }
}
