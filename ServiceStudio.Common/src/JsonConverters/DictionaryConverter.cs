using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Common.JsonConverters
{
    /// <summary>
    /// This class converts objects of type IDictionary.
    /// This was done as a workaround to a system limitation of the
    /// System.Text DictionaryConverter, that serializes/deserializes
    /// Dictionary<TKey, TVal> into JSON objects that have strings as keys.
    /// https://docs.microsoft.com/en-us/dotnet/standard/serialization/system-text-json-converters-how-to?pivots=dotnet-5-0#example-dictionarystringobject
    /// This converter is intended to mantain the serialization/deserialization of Dictionary<TKey,TVal>
    /// objects into JSON objects with non-string keys (e.g. Dictionary<ObjectKey, DependencyDependantsInfo>).
    /// </summary>
    /// <typeparam name="TKey">The type of dictionary's key, must also be a JSON reference type</typeparam>
    /// <typeparam name="TVal">The type of dictionary's value</typeparam>
    public class DictionaryConverter<TKey, TVal> : JsonConverter
        where TKey : class
    {
        /// <summary>
        /// Used to write each key to a string and read it back. PreserveReferencesHandling and
        /// TypeNameHandling add $id and $type to each key's JSON.
        /// </summary>
        private readonly JsonSerializerSettings settings;

        public DictionaryConverter(IList<JsonConverter> converters)
        {
            this.settings = new JsonSerializerSettings
            {
                Converters = converters,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                TypeNameHandling = TypeNameHandling.Objects
            };
        }

        public override bool CanConvert(Type objectType)
        {
            // Matches in both directions, so a declared IDictionary<TKey,TVal> or a base interface
            // of it is also handled. ReadJson always produces a Dictionary<TKey,TVal>.
            return typeof(IDictionary<TKey, TVal>).IsAssignableFrom(objectType) ||
                   objectType.IsAssignableFrom(typeof(IDictionary<TKey, TVal>));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dict = (IDictionary<TKey, TVal>)value;

            writer.WriteStartObject();

            foreach (var item in dict)
            {
                // Each key is stored as its full JSON text used as a property name, so it can be
                // an object and not only a string.
                writer.WritePropertyName(JsonConvert.SerializeObject(item.Key, this.settings));
                serializer.Serialize(writer, item.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Expects the reader to be on StartObject. It ends on EndObject after the loop.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var dict = new Dictionary<TKey, TVal>();
            reader.Read();

            while(reader.TokenType == JsonToken.PropertyName)
            {
                // Reverses WriteJson: the property name is JSON text and is deserialized with the
                // same settings. A key that appears twice keeps the last value.
                TKey key = JsonConvert.DeserializeObject<TKey>(reader.Value.ToString(), this.settings);

                reader.Read();
                TVal value = serializer.Deserialize<TVal>(reader);

                dict[key] = value;
                // Moves past the value to the next property name or to EndObject. For a value that
                // is an object or array, this relies on Deserialize leaving the reader on its
                // closing token.
                reader.Read();
            };

            return dict;
        }
    }
}
