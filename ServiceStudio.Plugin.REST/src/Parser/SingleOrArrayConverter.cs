/*
 * Json.NET converter that lets a property typed List<T> accept either a JSON array or a lone
 * value. For example, "a" reads as a one-item list and ["a","b"] as two items.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiceStudio.Plugin.REST.Parser {
    class SingleOrArrayConverter<T> : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return objectType == typeof(List<T>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Array) {
                return token.ToObject<List<T>>();
            }
            return new List<T> { token.ToObject<T>() };
        }

        /// <summary>
        /// Returning false makes Json.NET serialize normally when writing, so WriteJson below is
        /// not reached through the serializer.
        /// </summary>
        public override bool CanWrite {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            throw new NotSupportedException();
        }
    }
}
