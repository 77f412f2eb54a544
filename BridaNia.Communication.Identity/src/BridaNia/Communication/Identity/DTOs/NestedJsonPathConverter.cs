/*
 * Deserializes plain classes by looking up each writable public property with its JSON property
 * name used as a token path, so a name like data.status reads a nested value with no intermediate
 * class. CanConvert accepts such classes, and arrays or single-argument generic enumerables of
 * them. ReadJson loads the whole token, builds a List of the item type for collection targets, and
 * fills each item through ReadObject. Writing is switched off, so serializing these types follows
 * the serializer's normal rules.
 */
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace BridaNia.Communication.Identity.DTOs
{
    /// <summary>
    /// Reads objects whose [JsonProperty] names may be JSON paths into nested objects ("data.status"):
    /// each property is taken from the token its name selects. Lists of such objects are read item by
    /// item. Plain names behave as usual.
    /// </summary>
    public class NestedJsonPathConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            // For Foo[] or List<Foo> the check runs on Foo, so a collection is accepted exactly
            // when its item type is.
            var itemType = ItemType(objectType);
            return IsPlainObject(itemType ?? objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            var itemType = ItemType(objectType);
            if (itemType != null)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                // A single object where a list is expected is read as a one-item list.
                foreach (var item in token.Type == JTokenType.Array ? token.Children().ToArray() : new[] { token })
                {
                    list.Add(ReadObject(item, itemType, serializer));
                }
                // An array target gets the list copied into a new array of the item type; any
                // other collection target gets the List itself.
                if (objectType.IsArray)
                {
                    var array = Array.CreateInstance(itemType, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                return list;
            }
            return ReadObject(token, objectType, serializer);
        }

        private static object ReadObject(JToken token, Type type, JsonSerializer serializer)
        {
            // A JSON null, or a missing token, gives null rather than an empty instance.
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            var target = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
            {
                var path = property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? property.Name;
                // SelectToken follows the path, so "data.status" reads token["data"]["status"]; a
                // plain name reads a direct child.
                var value = token.SelectToken(path);
                // A missing or null value leaves the property as the constructor set it.
                if (value != null && value.Type != JTokenType.Null)
                {
                    // Passing the serializer lets its settings and converters apply to the nested
                    // value.
                    property.SetValue(target, value.ToObject(property.PropertyType, serializer));
                }
            }
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        private static Type ItemType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            // Types such as a dictionary, with two generic arguments, give null and are treated as
            // single objects.
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type) && type.GetGenericArguments().Length == 1)
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        private static bool IsPlainObject(Type type)
        {
            // Requires a class with a public parameterless constructor, since ReadObject creates
            // it with Activator.CreateInstance.
            return type.IsClass && type != typeof(string) && !typeof(IEnumerable).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        }
    }
}
