/*
 * Newtonsoft.Json converter that writes an ObjectKey as its Guid string and reads it back through
 * ObjectKey.Parse; null maps to JSON null in both directions.
 */
using Newtonsoft.Json;
using BridaNia.ObjectKeys;
using System;

namespace ServiceStudio.Common.JsonConverters
{
    public class ObjectKeyConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // True for ObjectKey, its subtypes, and any type it can be assigned to, object
            // included.
            return objectType.IsAssignableFrom(typeof(ObjectKey)) ||
                typeof(ObjectKey).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            return ObjectKey.Parse((string)reader.Value);
        }

        public override bool CanRead => true;
        public override bool CanWrite => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((ObjectKey)value)?.AsGuid.ToString());
        }
    }
}
