/*
 * Models a Swagger 2.0 document as types that Json.NET fills in, covering the top-level fields,
 * the paths, and the reusable definitions, parameters and responses. TranslateRef resolves local
 * reference strings by removing a known prefix and looking up the rest as a key in one of those
 * three dictionaries, so they must be deserialized before references are resolved. Security
 * definitions go through a custom converter that picks a subclass from each entry's "type" field.
 * IsVersionValid accepts the document only when its "swagger" field is exactly "2.0".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceStudio.Plugin.REST.Exceptions;
using ServiceStudio.PluginAPI.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Plugin.REST.Parser.AbstractSwaggerSchema;

namespace ServiceStudio.Plugin.REST.Parser
{
    public class SwaggerSchema20 : AbstractSwaggerSchema, ISwaggerSchema
        <
            SwaggerSchema20.Operation20, SwaggerSchema20.Parameter20, SwaggerSchema20.Response20, SwaggerSchema20.Header20
        >, IDefinition
    {
        public const string DefinitionsPath = "#/definitions/";
        public const string ParametersPath = "#/parameters/";
        public const string ResponsesPath = "#/responses/";

        /// <summary>
        /// IsProducerMultipart and IsConsumerMultipart compare against this value with the default
        /// string equality, so the match is exact and case-sensitive.
        /// </summary>
        const string MultipartFormData = "multipart/form-data";

        /// <summary>
        /// Prefixes are checked in a fixed order. For example, "#/definitions/Pet" becomes the key
        /// "Pet" in Definitions. A recognised prefix whose key is absent does not try the other
        /// dictionaries and goes straight to the exception.
        /// </summary>
        internal override BaseJsonObject TranslateRef(string reference)
        {
            if (reference.StartsWith(DefinitionsPath)  && Definitions .ContainsKey(reference.Substring(DefinitionsPath .Length)))
                return Definitions[reference.Substring(DefinitionsPath .Length)];
            else if (reference.StartsWith(ParametersPath) && Parameters.ContainsKey(reference.Substring(ParametersPath.Length)))
                return Parameters[reference.Substring(ParametersPath.Length)];
            else if (reference.StartsWith(ResponsesPath)  && Responses .ContainsKey(reference.Substring(ResponsesPath .Length)))
                return Responses[reference.Substring(ResponsesPath .Length)];
            // This is reached for any other prefix, such as "#/securityDefinitions/x", and for a
            // known prefix whose key is not present.
            throw new ParserException("Unknown reference", $"Unable to load reference '{reference}'");
        }

        [JsonProperty("swagger")]  public string Swagger { get; set; }
        [JsonProperty("host")]     public string Host { get; set; }
        [JsonProperty("basePath")] public string BasePath { get; set; }

        [JsonProperty("schemes")]
        public IEnumerable<string> Schemes { get; set; }

        [JsonProperty("paths")]
        public PathsObject<Operation20, Parameter20, Response20, Header20> Paths { get; set; }

        /// <summary>
        /// The keys in this map are the names that come after DefinitionsPath in a reference.
        /// </summary>
        [JsonProperty("definitions")]
        public DefinitionsObject Definitions { get; set; }

        [JsonProperty("parameters")]
        public ParametersDefinitionsObject Parameters { get; set; }

        public class ParametersDefinitionsObject : Dictionary<String, Parameter20> { }

        [JsonProperty("responses")]
        public ResponsesDefinitionsObject Responses { get; set; }

        public class Header20 : TypeJsonObject, IHeader20, IHeader
        {
            [JsonProperty("format")]
            public string Format { get; set; }

            [JsonProperty("items")]
            public TypeSchema Items { get; set; }

            [JsonProperty("enum")]
            public object[] Enum { get; set; }

            [JsonProperty("description")]
            public string Description { get; set; }

            [JsonProperty("default")]
            public string DefaultValue { get; set; }
        }

        public class Parameter20 : AbstractParameter
        {
            [JsonProperty("format")]
            public string Format { get; set; }

            [JsonProperty("items")]
            public TypeSchema Items { get; set; }

            [JsonProperty("enum")]
            public object[] Enum { get; set; }
        }

        public class Operation20 : AbstractOperation<Parameter20, Response20, Header20>
        {
            [JsonProperty("consumes")]
            public string[] Consumes { get; set; }

            [JsonProperty("produces")]
            public string[] Produces { get; set; }

            /// <summary>
            /// A null produces list gives false, so operations that declare no media types are
            /// treated as not multipart.
            /// </summary>
            internal bool IsProducerMultipart()
            {
                return Produces != null && Produces.Contains(MultipartFormData);
            }

            internal bool IsConsumerMultipart()
            {
                // This works like IsProducerMultipart, but for the media types the operation
                // accepts in its request.
                return Consumes != null && Consumes.Contains(MultipartFormData);
            }
        }

        public class ResponsesDefinitionsObject : Dictionary<string, Response20> { }

        public class Response20 : AbstractResponse<Header20>
        {
            [JsonProperty("schema")]
            public TypeSchema Schema { get; set; }
        }

        public class DefinitionsObject : Dictionary<string, TypeSchema> { }

        /// <summary>
        /// The attribute puts the custom converter in charge of reading this property, so the
        /// converter decides which subclass each entry becomes.
        /// </summary>
        [JsonConverter(typeof(SecurityDefinitionsObject.SecurityDefinitionsObjectConverter))]
        [JsonProperty("securityDefinitions")]
        public SecurityDefinitionsObject SecurityDefinitions { get; set; }

        public class SecurityDefinitionsObject : Dictionary<string, SecurityDefinitionBase>
        {
            public class SecurityDefinitionsObjectConverter : JsonConverter<SecurityDefinitionsObject>
            {
                public override SecurityDefinitionsObject ReadJson(JsonReader reader, Type objectType, SecurityDefinitionsObject existingValue, bool hasExistingValue, JsonSerializer serializer)
                {
                    // The whole object is loaded before the feature check, so the reader has
                    // already moved past this section even when the method returns null.
                    JObject jObject = JObject.Load(reader);
                    SecurityDefinitionsObject definitions = new SecurityDefinitionsObject();

                    // When the feature is unavailable, the property becomes null instead of an
                    // empty dictionary, and the entries are not read at all.
                    if (!ModelFeatures.RestConsumeOAuth2.CanBeLoaded())
                    {
                        return null;
                    }

                    foreach (JProperty prop in jObject.Properties())
                    {
                        // Each entry value is cast to an object, so a non-object value makes the
                        // cast throw.
                        JObject propObj = (JObject)prop.Value;
                        // Entries without a "type" key are dropped silently.
                        if (propObj.ContainsKey("type"))
                        {
                            string type = propObj.Value<string>("type");
                            SecurityDefinitionBase securityDefinition = null;
                            // The comparison is case-sensitive. "basic" and "oauth2" get their own
                            // subclasses, and any other type, such as "apiKey", keeps only the
                            // Type field through the base class.
                            if (type == "basic") securityDefinition = propObj.ToObject<BasicAuthObject20>(serializer);
                            else if (type == "oauth2") securityDefinition = propObj.ToObject<OAuthObject20>(serializer);
                            else securityDefinition = propObj.ToObject<SecurityDefinitionBase>(serializer);

                            if (securityDefinition != null)
                            {
                                // The indexer assigns the entry, so a later entry with the same
                                // name replaces an earlier one instead of throwing.
                                definitions[prop.Name] = securityDefinition;
                            }
                        }
                    }

                    return definitions;
                }

                public override void WriteJson(JsonWriter writer, SecurityDefinitionsObject value, JsonSerializer serializer)
                {
                    // The converter only reads, so serializing this property throws.
                    throw new NotSupportedException();
                }
            }
        }

        public class SecurityDefinitionBase : BaseJsonObject
        {
            [JsonProperty("type")]
            public string Type { get; set; }
        }

        public class BasicAuthObject20 : SecurityDefinitionBase
        {
        }

        public class OAuthObject20 : SecurityDefinitionBase
        {
            [JsonProperty("flow")]
            public string Flow { get; set; }
            [JsonProperty("tokenUrl")]
            public string TokenUrl { get; set; }
            [JsonProperty("scopes")]
            public Dictionary<string, string> Scopes { get; set; }
        }

        public override bool IsVersionValid()
        {
            // The value must match exactly, so "2", "2.0.0" or a missing field all fail.
            return Swagger == "2.0";
        }
    }
}
