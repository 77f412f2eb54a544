/*
 * Newtonsoft converter that reads a T from either a bare value or a JSON array, and writes it back
 * as a one-element array.
 */
using Newtonsoft.Json;
using System;

namespace ServiceStudio.Plugins.AI.Common.Engine.JsonConverters {
    public class ArrayToElemConverter<T> : JsonConverter<T> {
        public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // [7] reads as 7, while [] or [1, 2] read as default(T), so arrays of any other length
            // lose their contents.
            if (reader.TokenType == JsonToken.StartArray) {
                var items = serializer.Deserialize<T[]> (reader);
                if (items.Length == 1) {
                    return items[0];
                } else {
                    return default;
                }
            } else {
                return serializer.Deserialize<T>(reader);
            }
        }

        public override void WriteJson(JsonWriter writer, T value, Newtonsoft.Json.JsonSerializer serializer) {
            serializer.Serialize(writer, new T[] { value });
        }
    }
}
