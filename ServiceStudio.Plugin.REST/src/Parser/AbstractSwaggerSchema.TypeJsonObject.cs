using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.REST.Parser
{
    public abstract partial class AbstractSwaggerSchema
    {
        public class TypeJsonObject : BaseJsonObject
        {
            #region Type

            private string _type;
            private bool _wasTypeConvertedToString;

            /// <summary>
            /// Resolves the type from the raw types of this object.
            /// </summary>
            /// <param name="types">The types of this object.</param>
            /// <param name="wasTypeConvertedToString">If the type was convert to a string type (our fallback type).</param>
            /// <returns>The correct type.</returns>
            private string GetCorrectType(IEnumerable<string> types, out bool wasTypeConvertedToString)
            {
                wasTypeConvertedToString = false;

                // Both null and an empty list give string.Empty rather than null, which keeps the
                // cache in Type from recomputing.
                if (types == null || !types.Any())
                {
                    return string.Empty;
                }

                // Exactly two entries: ["string","null"] gives "string". ["null","null"] and any
                // pair without "null" fall back to string with the flag set.
                if (types.Count() == 2)
                {
                    // A Array in OpenAPI 3.0 can be nullable type or postman weirdness

                    if (types.Contains("null"))
                    {
                        // Nullable array in OpenAPI 3.0

                        if (types.Any(t => t != "null"))
                        {
                            return types.First(t => t != "null");
                        }
                    }
                    // We don't need to handle postman weirdness because
                    // ServiceStudio can't handle TypeObject types, we just do a fallback to string for now
                    wasTypeConvertedToString = true;
                    return TypeSchema.KnownType.String;
                }
                else if (types.Count() > 2)
                {
                    // We don't need to handle TypeObject types because
                    // ServiceStudio can't handle them anyway, we just do a fallback to string for now
                    wasTypeConvertedToString = true;
                    return TypeSchema.KnownType.String;
                }
                else
                {
                    // Exactly one entry is returned as given, with no check that it is a known
                    // type.
                    return types.Single();
                }
            }


            /// <summary>
            /// The object called type that depends from version to version.
            /// In OpenAPI 2.0 it's a string, in OpenAPI 3.0.* it's an array of types.
            /// If an array of types is provided, a nullable type resolves to its non-null type
            /// and any other combination falls back to a string type.
            /// </summary>
            [JsonIgnore]
            public string Type
            {
                get
                {
                    // The cache is treated as empty only when null; since GetCorrectType never
                    // returns null, the value is computed at most once per PossibleTypes
                    // assignment.
                    if (_type is null)
                    {
                        _type = GetCorrectType(PossibleTypes, out _wasTypeConvertedToString);
                    }

                    return _type;
                }

                // A value set here survives until PossibleTypes is next assigned. Setting null
                // forces recomputation from PossibleTypes on the next read.
                set
                {
                    // Set the inner field and not the possible types, even if possible types is provided, we prefer this value
                    _type = value;
                }
            }
            /// <summary>
            /// Reading this first fills the same cache as Type. After a direct set of Type the flag
            /// keeps its previous value.
            /// </summary>
            [JsonIgnore]
            public bool WasTypeConvertedToString
            {
                get
                {
                    // Updates the cache if type as never being retrieved before
                    if (_type is null)
                    {
                        _type = GetCorrectType(PossibleTypes, out _wasTypeConvertedToString);
                    }

                    return _wasTypeConvertedToString;
                }
            }

            /// <summary>
            /// The object that holds the possible raw types for this type, saved into the Type property.
            /// </summary>
            [JsonProperty("type")]
            [JsonConverter(typeof(SingleOrArrayConverter<string>))]
            public List<string> PossibleTypes
            {
                get
                {
                    return _possibleTypes;
                }
                // Clearing the cache makes the next Type read recompute from the new list; the
                // converter accepts either a single string or an array.
                set
                {
                    // Updates the cache
                    _type = null;
                    _possibleTypes = value;
                }
            }

            /// <summary>
            /// The private inner possible types list.
            /// </summary>
            List<string> _possibleTypes;
            #endregion
        }
    }
}
