using static ServiceStudio.Plugin.REST.Parser.SwaggerParser30;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// Base class for a OpenAPI/Swagger JSON object that stores unparsed attributes.
    /// </summary>
    public class BaseJsonObject
    {
        /// <summary>
        /// Json.NET will move any attributes that can't be mapped to the Object to the UnparsedAttributes.
        /// We need them because if the swagger is invalid some elements can be missing and we use it in validation.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> UnparsedAttributes;

        /// <summary>
        /// The reference of this object. The "$ref" attribute is renamed to "#ref"
        /// before deserialization so that it is mapped here.
        /// </summary>
        [JsonProperty("#ref")]
        public string Ref { get; set; }
    }

    /// <summary>
    /// A representation of an OpenAPI/Swagger Schema. http://json-schema.org/schema
    /// </summary>
    public abstract partial class AbstractSwaggerSchema : BaseJsonObject, IDefinition
    {
        /// <summary>
        /// The "$" prefixed names are what appear in the source JSON; the "#" names are what the
        /// model binds to after ReplaceMetadataProperties.
        /// </summary>
        private const string OriginalIdMetadataProperty = "$id";
        private const string OriginalRefMetadataProperty = "$ref";
        /// <summary>
        /// Must match the name the replacement writes, or "$id" values would no longer reach a
        /// mapped property.
        /// </summary>
        private const string IdMetadataProperty = "#id";

        /// <summary>
        /// Shared with BaseJsonObject.Ref through the same literal; both must change together or
        /// "$ref" values land in UnparsedAttributes.
        /// </summary>
        internal const string RefMetadataProperty = "#ref";

        /// <summary>
        /// The security requirements that apply to the API.
        /// Each entry maps the names of security schemes to the scopes they require.
        /// </summary>
        [JsonProperty("security")]
        public List<SecurityObject> Security { get; set; }

        /// <summary>
        /// Information about the API. In Swagger 2.0 this attribute is required.
        /// </summary>
        [JsonProperty("info")]
        public InfoObject Info { get; } = new InfoObject();

        /// <summary>
        /// Resolves a reference local to this document into the object it points at; each version
        /// supplies its own lookup.
        /// </summary>
        internal abstract BaseJsonObject TranslateRef(string localReference);

        /// <summary>
        /// Plain text replacement over the whole JSON string, so it runs before deserialization. It
        /// rewrites every quoted "$id" or "$ref" token, including one that appears as a string
        /// value rather than a key. For example {"$ref":"#/x"} becomes {"#ref":"#/x"}.
        /// </summary>
        protected internal static string ReplaceMetadataProperties(string json)
        {
            // UnparsedAttributes collection get populated with these attributes due to their "$" prefix; avoid this.
            return json
                .Replace($"\"{OriginalIdMetadataProperty}\"", $"\"{IdMetadataProperty}\"")
                .Replace($"\"{OriginalRefMetadataProperty}\"", $"\"{RefMetadataProperty}\"");
        }

        /// <summary>
        /// Lets each version decide which version strings it accepts; ParserStatus.InvalidVersion
        /// describes the outcome when this fails.
        /// </summary>
        public abstract bool IsVersionValid();

        /// <summary>
        /// A security requirement: maps the name of a security scheme to the list of scopes it requires.
        /// </summary>
        public class SecurityObject : Dictionary<string, List<string>>
        {

        }

        /// <summary>
        /// Represents a swagger or open api InfoObject.
        /// </summary>
        public class InfoObject : BaseJsonObject
        {
            /// <summary>
            /// Required field for the InfoObject.
            /// </summary>
            [JsonProperty("title")]
            public string Title { get; set; }

            /// <summary>
            /// A long display of an API.
            /// It is CommonMark syntax compatible.
            /// </summary>
            [JsonProperty("description")]
            public string Description { get; set; }

            /// <summary>
            /// Falls back to the bare type name when the title is null, empty or whitespace, so the
            /// text never ends in a dangling colon.
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrWhiteSpace(Title))
                {
                    return nameof(InfoObject);
                }

                return $"{nameof(InfoObject)}: {Title}";
            }
        }

        /// <summary>
        /// Holds all the required informations about a Json swagger type.
        /// A key of a type is it's name.
        /// Maps to the "#/paths" swagger type JSON attribute.
        /// </summary>
        /// <typeparam name="O">The Swagger AbstractOperation typ.e</typeparam>
        /// <typeparam name="P">The Swagger AbstractParameter type.</typeparam>
        /// <typeparam name="R">The Swagger AbstractResponse type.</typeparam>
        /// <typeparam name="H">The Swagger AbstractHeader type.</typeparam>
        public class PathsObject<O, P, R, H> : Dictionary<string, PathItem<O, P, R, H>>
            where O : AbstractOperation<P, R, H>
            where P : AbstractParameter
            where R : AbstractResponse<H>
            where H : IHeader
        {

        }

        /// <summary>
        /// The "data" of an API endpoint, it stores vital information about an endpoint for
        /// a given http operation.
        /// </summary>
        /// <typeparam name="O">The Swagger AbstractOperation typ.e</typeparam>
        /// <typeparam name="P">The Swagger AbstractParameter type.</typeparam>
        /// <typeparam name="R">The Swagger AbstractResponse type.</typeparam>
        /// <typeparam name="H">The Swagger AbstractHeader type.</typeparam>
        public class PathItem<O, P, R, H> : BaseJsonObject
            where O : AbstractOperation<P, R, H>
            where P : AbstractParameter
            where R : AbstractResponse<H>
            where H : IHeader
        {
            #region Http Methods

            #region Common methods

            /// <summary>
            /// HTTP operation get.
            /// Should be supported by all APIs.
            /// </summary>
            [JsonProperty("get")]
            public O Get { get; set; }

            /// <summary>
            /// HTTP operation put.
            /// Should be supported by all APIs.
            /// </summary>
            [JsonProperty("put")]
            public O Put { get; set; }

            /// <summary>
            /// HTTP operation post.
            /// Should be supported by all APIs.
            /// </summary>
            [JsonProperty("post")]
            public O Post { get; set; }

            /// <summary>
            /// HTTP operation delete.
            /// Should be supported by all APIs.
            /// </summary>
            [JsonProperty("delete")]
            public O Delete { get; set; }

            #endregion

            /// <summary>
            /// HTTP operation patch.
            /// </summary>
            [JsonProperty("patch")]
            public O Patch { get; set; }

            #endregion

            /// <summary>
            /// Parameters for all operations in this path.
            /// </summary>
            [JsonProperty("parameters")]
            public P[] Parameters { get; set; }
        }

        /// <summary>
        /// Represents the following Json objects:
        /// 1) The Schema Object
        /// https://github.com/OAI/OpenAPI-Specification/blob/2.0/versions/2.0.md#schemaObject
        /// https://github.com/OAI/OpenAPI-Specification/blob/3.0.3/versions/3.0.1.md#schemaObject
        /// 2) The Header inside components Object,
        /// https://github.com/OAI/OpenAPI-Specification/blob/3.0.3/versions/3.0.1.md#headerObject
        /// </summary>
        public class TypeSchema : TypeJsonObject
        {
            #region Description

            /// <summary>
            /// A short description of the attribute the schema refers to.
            /// This type is allowed in CommonMark syntax.
            /// </summary>
            [JsonProperty("description")]
            public string Description { get; set; }

            #endregion

            /// <summary>
            /// Short text providing additional information about the following data type.
            /// The format should be one of the following options: int32, int64, float, double, byte, binary, date, datetime, password.
            /// https://github.com/OAI/OpenAPI-Specification/blob/2.0/versions/2.0.md#data-type-format
            /// </summary>
            [JsonProperty("format")]
            public string Format { get; set; }

            /// <summary>
            /// The list of required properties.
            /// </summary>
            [JsonProperty("required")]
            public string[] Required { get; set; }

            /// <summary>
            /// The list of nested properties, only valid for type object.
            /// </summary>
            [JsonProperty("properties")]
            public Dictionary<string, TypeSchema> Properties { get; set; }

            /// <summary>
            /// An example of how the schema is represented.
            /// </summary>
            [JsonProperty("example")]
            public object Example { get; set; }

            /// <summary>
            /// If the type is an array type, it's items type.
            /// </summary>
            [JsonProperty("items")]
            public TypeSchema Items { get; set; }

            /// <summary>
            /// A list of accepted enumeration values for this type.
            /// </summary>
            [JsonProperty("enum")]
            public object[] Enum { get; set; }

            /// <summary>
            /// Represents a set of possible variations of a type, almost an object type.
            /// </summary>
            [JsonProperty("allOf")]
            public IEnumerable<TypeSchema> AllOf { get; set; }

            /// <summary>
            /// Represents a variation of possible types.
            /// </summary>
            [JsonProperty("oneOf")]
            public IEnumerable<TypeSchema> OneOf { get; set; }

            /// <summary>
            /// The default value of a schema type.
            /// </summary>
            [JsonProperty("default")]
            public string DefaultValue { get; set; }

            #region Common methods

            /// <summary>
            /// Prefers the reference over the type, so a referencing schema shows its target; Type
            /// is string.Empty when no type was given, giving "TypeSchema: ".
            /// </summary>
            public override string ToString()
            {
                return $"{nameof(TypeSchema)}: {(Ref ?? Type)}";
            }

            #endregion

            /// <summary>
            /// The known type schema types.
            /// </summary>
            public class KnownType
            {
                /// <summary>
                /// An array of elements.
                /// </summary>
                public const string Array = "array";

                /// <summary>
                /// Used for file downloads/uploads.
                /// format should be used in order to specify that this is a file upload/download.
                /// </summary>
                public const string Binary = "binary";

                /// <summary>
                /// Boolean type.
                /// </summary>
                public const string Boolean = "boolean";

                /// <summary>
                /// Byte string data type.
                /// </summary>
                public const string Byte = "byte";

                /// <summary>
                /// Integer type, either int32 or int64.
                /// </summary>
                public const string Integer = "integer";

                /// <summary>
                /// All numbers including integer.
                /// </summary>
                public const string Number = "number";

                /// <summary>
                /// A complex data type.
                /// </summary>
                public const string Object = "object";

                /// <summary>
                /// Text data type.
                /// </summary>
                public const string String = "string";
            }
        }

        /// <summary>
        /// Represents the 2.0/3.0 parameter whose type is defined inline.
        /// https://github.com/OAI/OpenAPI-Specification/blob/2.0/versions/2.0.md#parameterObject
        /// </summary>
        public abstract class AbstractParameter : TypeJsonObject
        {
            #region Paramter location

            /// <summary>
            /// The location of the parameter.
            /// Possible values are "query", "header", "path", "formData" or "body".
            /// </summary>
            [JsonProperty("in")]
            public string In { get; set; }

            #endregion

            #region Name, description and required

            /// <summary>
            /// The name of the parameter. Parameter names are case sensitive.
            /// </summary>
            [JsonProperty("name")]
            public string Name { get; set; }

            /// <summary>
            /// A brief description of the parameter. This could contain examples of
            /// use.  GitHub Flavored Markdown is allowed.
            /// </summary>
            [JsonProperty("description")]
            public string Description { get; set; }

            /// <summary>
            /// The required of the parameter.
            /// </summary>
            [JsonProperty("required")]
            public bool Required { get; set; }

            #endregion

            /// <summary>
            /// The schema defining the type used for the request body.
            /// </summary>
            [JsonProperty("schema")]
            public TypeSchema Schema { get; set; }
        }

        /// <summary>
        /// Describes a single API operation on a path.
        /// </summary>
        /// <typeparam name="P">The parameter type.</typeparam>
        /// <typeparam name="R">The response type.</typeparam>
        /// <typeparam name="H">The header type.</typeparam>
        public abstract class AbstractOperation<P, R, H> : BaseJsonObject
            where P : AbstractParameter
            where R : AbstractResponse<H>
            where H : IHeader
        {
            #region operationId and description

            /// <summary>
            /// Unique string used to identify the operation. The id MUST be unique among all
            /// operations described in the API. Tools and libraries MAY use the operation
            /// id to uniquely identify an operation.
            /// </summary>
            [JsonProperty("operationId")]
            public string OperationId { get; set; }

            /// <summary>
            /// A verbose explanation of the operation behavior. GitHub Flavored Markdown
            /// is allowed.
            /// </summary>
            [JsonProperty("description")]
            public string Description { get; set; }

            #endregion

            /// <summary>
            /// The parameters needed to send a valid API call.
            /// </summary>
            [JsonProperty("parameters")]
            public P[] Parameters { get; set; }

            #region Responses

            /// <summary>
            /// The list of possible responses as they are returned from executing this
            /// operation.
            /// </summary>
            [JsonProperty("responses")]
            public Dictionary<string, R> Responses { get; set; }

            #endregion
        }

        /// <summary>
        /// Describes a single response from an API Operation, including design-time,
        /// static links to operations based on the response.
        /// </summary>
        /// <typeparam name="H">The header type.</typeparam>
        public abstract class AbstractResponse<H> : BaseJsonObject
            where H : IHeader
        {
            /// <summary>
            /// A short description of the response.
            /// GitHub Flavored Markdown is allowed.
            /// </summary>
            [JsonProperty("description")]
            public string Description { get; set; }

            /// <summary>
            /// A list of headers that are sent with the response.
            /// </summary>
            [JsonProperty("headers")]
            public Dictionary<string, H> Headers { get; set; }
        }

        /// <summary>
        /// Defines the basic attributes of a 2.0 or 3.0 header.
        /// For 2.0 see:
        /// https://github.com/OAI/OpenAPI-Specification/blob/2.0/versions/2.0.md#headerObject
        /// For 3.0 see:
        /// https://github.com/OAI/OpenAPI-Specification/blob/3.0.3/versions/3.0.1.md#headerObject
        /// </summary>
        public interface IHeader
        {
            /// <summary>
            /// A short description of the header.
            /// GitHub Flavored Markdown is allowed.
            /// </summary>
            string Description { get; set; }
        }

        /// <summary>
        /// Defines the attributes of a 2.0 header.
        /// </summary>
        public interface IHeader20 : IHeader
        {
            /// <summary>
            /// The default value of the header.
            /// </summary>
            string DefaultValue { get; set; }
        }
    }
}
