/*
 * Newtonsoft.Json model of an OpenAPI 3.0 document, nested in the parser that reads it. It binds
 * the root fields, servers, paths and components, along with request bodies, media types,
 * responses, headers and security schemes. Internal references of the form
 * "#/components/<section>/<name>" are resolved by prefix against the matching components
 * dictionary. Security schemes are read with a custom converter that picks the subclass from each
 * scheme's "type" and skips the whole section when the OAuth2 feature is unavailable. The version
 * check accepts only the listed 3.0.x values.
 */
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.Exceptions;
using ServiceStudio.PluginAPI.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiceStudio.Plugin.REST.Parser
{
    internal partial class SwaggerParser30
    {
        public class SwaggerSchema30 : AbstractSwaggerSchema, ISwaggerSchema<SwaggerSchema30.Operation30, SwaggerSchema30.Parameter30, SwaggerSchema30.Response30, SwaggerSchema30.Header30>, IDefinition
        {
            /// <summary>
            /// Exact string match: "3.0.3" is valid, while "3.0" or "3.1.0" is not.
            /// </summary>
            private readonly string[] versionsAvailable = { "3.0.0", "3.0.1", "3.0.2", "3.0.3", "3.0.4" };

            /// <summary>
            /// These prefixes route references to a components section. The parser also strips the
            /// schemas prefix to get type names.
            /// </summary>
            public const string SchemasPath = "#/components/schemas/";
            public const string ParametersPath = "#/components/parameters/";
            public const string ResponsesPath = "#/components/responses/";
            public const string RequestBodiesPath = "#/components/requestBodies/";
            public const string HeadersPath = "#/components/headers/";

            [JsonProperty("openapi")]
            public string OpenApi { get; set; }

            [JsonProperty("servers")]
            public ServerObject[] Servers { get; set; }

            [JsonProperty("paths")]
            public PathsObject<Operation30, Parameter30, Response30, Header30> Paths { get; set; }

            [JsonProperty("components")]
            public ComponentsObject Components { get; set; }

            public override bool IsVersionValid()
            {
                return versionsAvailable.Contains(OpenApi);
            }

            /// <summary>
            /// For "#/components/responses/NotFound", the Responses dictionary is searched for
            /// "NotFound". A reference with none of these prefixes returns null rather than
            /// throwing.
            /// </summary>
            internal override BaseJsonObject TranslateRef(string reference)
            {
                if (reference.StartsWith(SchemasPath))
                {
                    return TranslateRef<TypeSchema>(Components.Schemas, reference, SchemasPath);
                }
                else if (reference.StartsWith(ParametersPath))
                {
                    return TranslateRef<Parameter30>(Components.Parameters, reference, ParametersPath);
                }
                else if (reference.StartsWith(ResponsesPath))
                {
                    return TranslateRef<Response30>(Components.Responses, reference, ResponsesPath);
                }
                else if (reference.StartsWith(RequestBodiesPath))
                {
                    return TranslateRef<RequestBody>(Components.RequestBodies, reference, RequestBodiesPath);
                }
                else if (reference.StartsWith(HeadersPath))
                {
                    return TranslateRef<Header30>(Components.Headers, reference, HeadersPath);
                }

                return null;
            }

            /// <summary>
            /// The full reference is tried as a key first, then the name with the prefix removed.
            /// Replace removes every occurrence of the prefix, not only the leading one. If neither
            /// key matches, parsing fails with a ParserException.
            /// </summary>
            private BaseJsonObject TranslateRef<T>(Dictionary<string, T> components, string reference, string path) where T : BaseJsonObject
            {
                if (components.ContainsKey(reference))
                {
                    return components[reference];
                }

                var id = reference.Replace(path, String.Empty);
                if (components.ContainsKey(id))
                {
                    return components[id];
                }

                throw new ParserException("Unknown reference", "Unable to load reference '" + reference + "'");
            }

            public class SecuritySchemesObject : Dictionary<string, SecuritySchemeBase>
            {
                public class SecuritySchemesObjectConverter : JsonConverter<SecuritySchemesObject>
                {
                    /// <summary>
                    /// The object is loaded before the feature check, so the reader moves past the
                    /// whole section even when null is returned. SecuritySchemes is then null. Each
                    /// value must be a JSON object or the cast throws. Entries without "type" are
                    /// skipped, "http" and "oauth2" get their subclasses, and any other type is
                    /// kept as the base class.
                    /// </summary>
                    public override SecuritySchemesObject ReadJson(JsonReader reader, Type objectType, SecuritySchemesObject existingValue, bool hasExistingValue, JsonSerializer serializer)
                    {
                        JObject jObject = JObject.Load(reader);
                        var schemesObject = new SecuritySchemesObject();

                        if (!ModelFeatures.RestConsumeOAuth2.CanBeLoaded())
                        {
                            return null;
                        }

                        foreach (JProperty property in jObject.Properties())
                        {
                            JObject valueJObject = (JObject)property.Value;

                            if (valueJObject.ContainsKey("type"))
                            {
                                var type = valueJObject.Value<string>("type");
                                SecuritySchemeBase securityObject = null;

                                if (type == "http")
                                {
                                    securityObject = valueJObject.ToObject<BasicAuthObject30>(serializer);
                                }
                                else if (type == "oauth2")
                                {
                                    securityObject = valueJObject.ToObject<OAuthObject30>(serializer);
                                }
                                else
                                {
                                    securityObject = valueJObject.ToObject<SecuritySchemeBase>(serializer);
                                }

                                if (securityObject != null)
                                {
                                    schemesObject[property.Name] = securityObject;
                                }
                            }
                        }

                        return schemesObject;
                    }

                    /// <summary>
                    /// The converter only reads, and writing these objects back to JSON is
                    /// rejected.
                    /// </summary>
                    public override void WriteJson(JsonWriter writer, SecuritySchemesObject value, JsonSerializer serializer)
                    {
                        throw new NotSupportedException();
                    }
                }
            }

            public class SecuritySchemeBase : BaseJsonObject
            {
                [JsonProperty("type")]
                public string Type { get; set; }
            }

            public class BasicAuthObject30 : SecuritySchemeBase
            {
                [JsonProperty("scheme")]
                public string Scheme { get; set; }
            }

            public class OAuthObject30 : SecuritySchemeBase
            {
                [JsonProperty("flows")]
                public FlowsObject Flows { get; set; }
            }

            /// <summary>
            /// Keyed by flow name. The parser looks up "clientCredentials".
            /// </summary>
            public class FlowsObject : Dictionary<string, FlowObject> { }

            public class FlowObject
            {
                [JsonProperty("tokenUrl")]
                public string TokenUrl { get; set; }

                /// <summary>
                /// The keys are the scope names that requested scopes are checked against. The
                /// values are not read by the parser.
                /// </summary>
                [JsonProperty("scopes")]
                public Dictionary<string, string> Scopes { get; set; }
            }

            public class RequestBody : BaseJsonObject
            {
                [JsonProperty("description")]
                public string Description { get; set; }

                /// <summary>
                /// Whether the body content is mandatory
                /// </summary>
                [JsonProperty("required")]
                public bool Required { get; set; }

                /// <summary>
                /// The content-types that are accepted.
                /// Key: content-type; Value: MediaType Object
                /// </summary>
                [JsonProperty("content")]
                public ContentObject Content { get; set; }
            }

            public class ComponentsObject : BaseJsonObject
            {
                [JsonProperty("schemas")]
                public Dictionary<string, TypeSchema> Schemas { get; set; }

                /// <summary>
                /// A definition of common parameters
                /// </summary>
                [JsonProperty("parameters")]
                public Dictionary<string, Parameter30> Parameters { get; set; }

                /// <summary>
                /// A definition of common request bodies
                /// </summary>
                [JsonProperty("requestBodies")]
                public Dictionary<string, RequestBody> RequestBodies { get; set; }

                /// <summary>
                /// A definition of common responses
                /// </summary>
                [JsonProperty("responses")]
                public Dictionary<string, Response30> Responses { get; set; }

                /// <summary>
                /// A definition of common headers
                /// </summary>
                [JsonProperty("headers")]
                public Dictionary<string, Header30> Headers { get; set; }

                /// <summary>
                /// The converter attribute makes every SecuritySchemes read go through the
                /// type-based dispatch above.
                /// </summary>
                [JsonConverter(typeof(SecuritySchemesObject.SecuritySchemesObjectConverter))]
                [JsonProperty("securitySchemes")]
                public SecuritySchemesObject SecuritySchemes { get; set; }
            }

            public class ParametersDefinitionsObject : Dictionary<string, Parameter30>
            {
            }

            /// <summary>
            /// MIMETypeObject Wrapper
            /// </summary>
            public class ContentObject : Dictionary<string, MediaTypeObject>
            {
            }

            /// <summary>
            /// Only Content is added here. The parser picks one media type from it for both outputs
            /// and samples.
            /// </summary>
            public class Response30 : AbstractResponse<Header30>
            {
                /// <summary>
                /// The content-types that can be returned. 
                /// Key: content-type; Value: MediaType Object
                /// </summary>
                [JsonProperty("content")]
                public ContentObject Content { get; set; }
            }

            public class Header30 : BaseJsonObject, IHeader
            {
                [JsonProperty("description")]
                public string Description { get; set; }

                [JsonProperty("content")]
                public ContentObject Content { get; set; }

                /// <summary>
                /// The parser uses this schema for the header output's type and its default value.
                /// </summary>
                [JsonProperty("schema")]
                public TypeSchema Schema { get; set; }
            }

            public class Parameter30 : AbstractParameter
            {
            }

            /// <summary>
            /// ContentType may hold a comma-separated list with wildcards. AnalyseEncodingParts
            /// reduces it to the single value set on a multipart input.
            /// </summary>
            public class ContentTypeAndHeaderObject : BaseJsonObject
            {
                /// <summary>
                /// The content type for encoding a specific property. 
                /// </summary>
                [JsonProperty("contentType")]
                public string ContentType;

                /// <summary>
                /// A map allowing additional information to be provided as headers, for example Content-Disposition
                /// </summary>
                [JsonProperty("headers")]
                public Dictionary<string, Header30> Headers { get; set; }
            }

            /// <summary>
            /// Encoding is keyed by multipart property name and is applied only when the request
            /// body is multipart.
            /// </summary>
            public class MediaTypeObject : BaseJsonObject
            {
                /// <summary>
                /// The schema defining the content of the request, response, or parameter.
                /// </summary>
                [JsonProperty("schema")]
                public TypeSchema Schema { get; set; }

                /// <summary>
                /// Used in order to determine the content-type for each multipart property
                /// </summary>
                [JsonProperty("encoding")]
                public Dictionary<string, ContentTypeAndHeaderObject> Encoding { get; set; }

            }

            public class ServerObject : BaseJsonObject
            {
                [JsonProperty("url")]
                public string Url { get; set; }

                [JsonProperty("description")]
                public string Description { get; set; }

                /// <summary>
                /// The URL is included only when it is not blank.
                /// </summary>
                public override string ToString()
                {
                    if (!String.IsNullOrWhiteSpace(Url))
                    {
                        return $"{nameof(ServerObject)}: {Url}";
                    }

                    return $"{nameof(ServerObject)}";
                }
            }

            /// <summary>
            /// RequestBody may be a reference. The parser resolves it before creating body inputs
            /// or samples.
            /// </summary>
            public class Operation30 : AbstractOperation<Parameter30, Response30, Header30>
            {
                /// <summary>
                /// The body of the request. Only supported with certain HTTP Methods. 
                /// </summary>
                [JsonProperty("requestBody")]
                public RequestBody RequestBody { get; set; }
            }
        }
    }
}
