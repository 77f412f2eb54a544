/*
 * Newtonsoft converter that stores an object as a JSON string holding its serialized text, and
 * parses such strings back into the target type.
 */
using Newtonsoft.Json;
using System;

namespace ServiceStudio.Plugins.AI.Common.Engine.JsonConverters {
    public class ObjectToStringConverter : JsonConverter {
        public override bool CanConvert (Type objectType) => objectType.IsSubclassOf (typeof (object));

        public override object ReadJson (JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            => (reader.TokenType == JsonToken.String)? JsonConvert.DeserializeObject((string) reader.Value, objectType) : existingValue;

        public override void WriteJson (JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            => serializer.Serialize(writer, JsonConvert.SerializeObject(value));
    }
}
