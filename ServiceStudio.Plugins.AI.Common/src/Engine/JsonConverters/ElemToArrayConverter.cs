/*
 * Newtonsoft converter for T[] members that also takes a lone value and wraps it; writing emits
 * the array unchanged.
 */
using Newtonsoft.Json;
using System;

namespace ServiceStudio.Plugins.AI.Common.Engine.JsonConverters {
    /* Accepts either an array or a single element where an array is expected */
    public class ElemToArrayConverter<T> : JsonConverter<T[]> {

        public override T[] ReadJson(JsonReader reader, Type objectType, T[] existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            if (reader.TokenType == JsonToken.StartArray) {
                return serializer.Deserialize<T[]>(reader);
            } else {
                var item = serializer.Deserialize<T>(reader);
                // Null, default(T) and, for strings, the empty string become an empty array. With
                // T = int, a JSON 0 gives [] and 5 gives [5]; with T = string, "" gives [].
                if (item == null || item.Equals(default(T)) || item.Equals(string.Empty)) {
                    return Array.Empty<T>();
                } else {
                    return new[] { item };
                }
            }
        }

        public override void WriteJson(JsonWriter writer, T[] value, Newtonsoft.Json.JsonSerializer serializer) {
            serializer.Serialize(writer, value);
        }
    }
}
