/*
 * Turns a deserialized Swagger or OpenAPI document into a ClientDefinition that holds the service
 * name, authentication settings, base URL, type definitions and REST methods. The constructor
 * parses the JSON once and gathers external reference targets. CreateClientDefinitionFromSwagger
 * then builds the client, its top-level types and, through the subclass, its methods, in that
 * order. References are resolved by TranslateRef against the main document or against lazily
 * loaded external documents, with a history per resolution that stops circular chains. Type
 * creation shares collections keyed by schema, and top-level types are made shallow first and
 * filled in by later passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceStudio.PluginAPI.Features;
using BridaNia.Communication.Rest;
using BridaNia.Model.Plugins;


using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.ModelDefinition;
using ServiceStudio.Plugin.REST.ModelDefinition.Types;
using ServiceStudio.Plugin.REST.Utils;
using BridaNia.RuntimeCommon;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using PossibleTypes = System.Collections.Generic.List<string>;

namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// Represents a converter from a Swagger definition JSON into a Service Studio Client definition
    /// </summary>
    /// <typeparam name="T">The Swagger/OpenAPI data type (e.g. Swagger20Schema or OpenApiv3Schema)</typeparam>
    internal abstract class AbstractSwaggerParser<T> : AbstractSwaggerParser where T : AbstractSwaggerSchema
    {
        /// <summary>
        /// Fallback method name for when an operation has no operationId and no name can be derived
        /// from its verb and URL; CreateMethod uses it only when the resolved name is null.
        /// </summary>
        internal const string RestDefaultMethodName = "RESTAPIMETHOD";
        internal const string StaticEntityForEnumsPrefix = "Enum_";
        internal const string StaticEntityAttributeValue = "Value";
        internal const string StaticEntityAttributeOrder = "Order";
        internal const int DefaultTextLength = 50;

        /// <summary>
        /// Upper bound used by TruncateDescription; longer descriptions are cut to this many
        /// characters.
        /// </summary>
        private const int MaximumDescriptionLength = 2000;

        /// <summary>
        /// The imported Swagger deserialized into it's object model.
        /// </summary>
        public T SwaggerDefinition { get; }


        /// <summary>
        /// Maps each resolved external document URI to its lazily parsed schema. TranslateRef
        /// returns null for an external reference whose URI is missing here, or when this
        /// dictionary is null.
        /// </summary>
        public IDictionary<Uri, Lazy<T>> ExternalDefinitions { get; set; }

        /// <summary>
        /// Created in the constructor with the time spent loading the definition, and given every
        /// schema that GetOrCreateTypeDefinition visits.
        /// </summary>
        public SwaggerParserStatistics Statistics { get; }
        /// <summary>
        /// GetAuthType sets this to each security requirement as it inspects it. It ends as the
        /// OAuth2 requirement that was accepted, or as the last requirement examined.
        /// </summary>
        public AbstractSwaggerSchema.SecurityObject SecurityObject { get; set; }

        protected abstract string GetBaseURL(Uri baseUri);

        protected abstract void CreateMethodsDefinitions(ClientDefinition clientDefinition);

        internal abstract string GetTypeSample(AbstractSwaggerSchema.TypeSchema schema, bool addQuotes = false);

        protected abstract string[] GetOkResponseStatusCodes();

        protected abstract string GetTypeOriginalName(AbstractSwaggerSchema.TypeSchema elementTypeSchema);


        protected abstract string GetTypesPath();

        protected abstract IDictionary<string, AbstractSwaggerSchema.TypeSchema> GetTopLevelTypeSchemas();

        /// <summary>
        /// Structures created so far, keyed by schema. An entry is added before its attributes are
        /// built, so a schema that refers back to itself gets the same structure instead of
        /// recursing without end.
        /// </summary>
        private Dictionary<AbstractSwaggerSchema.TypeSchema, StructureDefinition> createdStructureDefinitionsMap =
            new();

        /// <summary>
        /// Lists created so far; CreateListElementTypes later walks these to fill in element types
        /// for lists that were made without recursion.
        /// </summary>
        private Dictionary<AbstractSwaggerSchema.TypeSchema, ListTypeDefinition> createdListDefinitionsMap = new();

        /// <summary>
        /// Enums created so far. GetEnumDefinition also searches the values by content, so
        /// equivalent enums found on different schema objects are shared.
        /// </summary>
        private Dictionary<AbstractSwaggerSchema.TypeSchema, EnumDefinition> createdEnumsMap = new();

        /// <summary>
        /// Structures whose attributes have already been built; CreateStructureAttributes() skips
        /// them so no attributes are added twice.
        /// </summary>
        private HashSet<StructureDefinition> structuresWithAttributes = new();

        protected abstract void ResolveRef(BaseJsonObject obj, Uri externalFilePath);

        /// <summary>
        /// Create a converter from a Swagger definition JSON into a Service Studio Client definition
        /// </summary>
        /// <param name="json">Swagger definition JSON</param>
        /// <param name="definitionURI">Definition URI.</param>
        public AbstractSwaggerParser(string json, Uri? definitionURI = null)
        {
            ImportedSwagger = json;
            SwaggerDefinitionURI = definitionURI;
            // Times only the parse and the deserialization, and the elapsed milliseconds seed the
            // statistics.
            Stopwatch sw = Stopwatch.StartNew();
            // SwaggerDefinition is null when loading fails, and IsValid reports that case.
            SwaggerDefinition = TryLoadDefinition(json, out IEnumerable<Uri> externalRefUris);
            Statistics = new SwaggerParserStatistics(sw.ElapsedMilliseconds);
            ExternalRefURIs = externalRefUris;
        }

        /// <summary>
        /// Try to load the definition from the JSON. In case or error return null
        /// </summary>
        /// <param name="json">Swagger definition JSON</param>
        protected T? TryLoadDefinition(string json, out IEnumerable<Uri> externalRefUris)
        {
            try
            {
                // The JSON is rewritten before parsing, and CollectExternalReferences then
                // searches the rewritten token tree for properties named '#ref'.
                json = AbstractSwaggerSchema.ReplaceMetadataProperties(json);
                var jsonToken = JToken.Parse(json);
                // External targets are gathered from the raw token tree before it is converted
                // into the typed model.
                externalRefUris = CollectExternalReferences(jsonToken);
                return jsonToken.ToObject<T>();
            }
            catch
            {
                // Any parse or conversion exception is swallowed: the caller gets null and no
                // external references.
                externalRefUris = [];
                return null;
            }
        }

        private AuthenticationType GetAuthType()
        {
            var securityObjectsFound = new List<string>();
            var invalidSecurityObject = false;
            // When the OAuth2 feature is unavailable, or when there are no security requirements
            // at all, no warnings are produced and authentication stays None.
            if (!ModelFeatures.RestConsumeOAuth2.CanBeLoaded() ||
                SwaggerDefinition.Security.IsNullOrEmpty())
            {
                return AuthenticationType.None;
            }
            // Requirements are tried in document order, and the first one that names a single
            // OAuth2 client credentials scheme wins.
            foreach (AbstractSwaggerSchema.SecurityObject secObj in SwaggerDefinition.Security)
            {
                // Overwritten on every pass, so the property tracks the requirement currently
                // being inspected.
                SecurityObject = secObj;
                int countSecObj = secObj.Keys.Count;
                // Only a requirement that names exactly one scheme can be mapped; a requirement
                // with several schemes is reported by the warning below.
                if (countSecObj == 1)
                {
                    //There is 1 security object defined
                    string securityObj = SecurityObject.Keys.First();
                    //Try to find the corresponding defined security scheme
                    if (SecurityDefinitionExists(securityObj, out BaseJsonObject? securityScheme))
                    {
                        //Found the corresponding security scheme
                        if (IsOAuth2ClientCredentialsDefinition(securityObj, securityScheme!, out string? tokenUrl,
                                out string? scopes))
                        {
                            //Found OAuth2 with Client Credentials parsed especially adapted for Service Studio
                            TokenUrl = tokenUrl;
                            Scopes = scopes;
                            // This warning lists only the unsupported names recorded before the
                            // accepted requirement, because the requirements after it are never
                            // examined.
                            if (SwaggerDefinition.Security.Count > 1)
                            {
                                Warnings.AddWarning("More than one security object defined",
                                    $"Multiple security objects were defined ({SwaggerDefinition.Security.Count}). " +
                                    $"Only the first supported security object found ({securityObj}) was considered " +
                                    $"when consuming the service. " +
                                    $"{string.Join(", ", securityObjectsFound)} were not considered.");
                            }

                            return AuthenticationType.OAuth2;
                        }
                        else
                        {
                            // A scheme that exists but is not OAuth2 client credentials is
                            // remembered for the warning above, and the loop continues.
                            securityObjectsFound.Add(securityObj);
                        }
                    }
                    else
                    {
                        Warnings.AddWarning("Couldn’t find security scheme",
                            $"Security scheme for \"{securityObj}\" was not found.");
                    }
                }
                else if (countSecObj > 1)
                {
                    // Example: a requirement with the keys apiKey and oauth produces the string
                    // 'apiKey, oauth'.
                    var multipleSecurityObjects = string.Join(", ", secObj.Select(el => el.Key));
                    securityObjectsFound.Add(multipleSecurityObjects);
                    Warnings.AddWarning("Multiple security schemes found",
                        $"Multiple security schemes were defined to be used simultaneously in the same request " +
                        $"({multipleSecurityObjects}). At most, only one security scheme can be used in a request.");
                }
                else
                {
                    Warnings.AddWarning("No security schemes", "No security schemes defined.");
                    // An empty requirement suppresses the general unsupported-objects warning
                    // after the loop.
                    invalidSecurityObject = true;
                }
            }

            // Reached when no requirement qualified; the generic warning is added only if none of
            // the requirements was empty.
            if (!invalidSecurityObject)
                Warnings.AddWarning("Couldn’t find supported security objects",
                    "No supported security objects were found. Consequently, the Authentication Type " +
                    "property will not be set. Currently, only the parsing of the OAuth 2.0 " +
                    "client credentials flow is supported.");
            return AuthenticationType.None;
        }


        /// <summary>
        /// Splits the requested scopes against the defined ones: the method returns the
        /// intersection, and differenceList holds requested scopes that are not defined. Example:
        /// [read, write, read] against [read] returns [read], with difference [write]; both results
        /// drop duplicates.
        /// </summary>
        internal static List<string> GetCommonAndDifferentScopesWithSecurityDefinition(
            List<string> securityObjList, List<string> securityDefList, out List<string> differenceList)
        {
            List<string> interceptList = securityObjList.Intersect(securityDefList).ToList();
            differenceList = securityObjList.Except(securityDefList).ToList();
            return interceptList;
        }

        private IEnumerable<Uri> CollectExternalReferences(JToken token)
        {
            // Selects every string-valued '#ref' property at any depth and keeps the part before
            // its last '#'. Example: 'common.json#/definitions/Pet' yields 'common.json', while a
            // local '#/definitions/Pet' (hash at index 0) or a value without '#' yields nothing.
            // Duplicates are removed before URIs are built, and a value that is not a valid URI is
            // dropped after BuildExternalReferenceUri records an error.
            return token.SelectTokens("$..#ref")
                .Where(t => t.Type == JTokenType.String)
                .Select(t => t.ToObject<string>())
                .Select(r =>
                {
                    int lastIndex = r.LastIndexOf('#');
                    return lastIndex > 0 ? r.Substring(0, lastIndex) : null;
                })
                .Where(externalRef => externalRef != null)
                .Distinct()
                .Select(url => BuildExternalReferenceUri(url!))
                .Where(uri => uri != null).ToArray()!;
        }

        private bool TryGetReferenceToExternalFile(string reference, out string externalFilePath,
            out string localReference)
        {
            // The outputs start empty, so a caller sees empty strings when the reference is local.
            externalFilePath = string.Empty;
            localReference = string.Empty;

            //we're assuming that an external file reference has the format "http://somethingelse/definition.json#/some/local/path" , 
            //where "http://somethingelse/definition.json" represents the external file and "/some/local/path" represents the local reference path

            int indexOfSymbol = reference.LastIndexOf("#");
            // A '#' at index 0 marks a reference into the same document, and -1 means there is no
            // fragment; neither counts as external.
            if (indexOfSymbol > 0)
            {
                externalFilePath = reference.Substring(0, indexOfSymbol);
                // The local part keeps its leading '#'. Example: 'common.json#/definitions/Pet'
                // splits into 'common.json' and '#/definitions/Pet'.
                localReference = reference.Substring(indexOfSymbol);
            }

            return (indexOfSymbol > 0);
        }

        private S? GetExternalFileSchema<S>(IDictionary<Uri, Lazy<S>> externalSchemas, Uri resolvedUri)
            where S : AbstractSwaggerSchema
        {
            if (externalSchemas.TryGetValue(resolvedUri, out Lazy<S>? externalSchema))
            {
                // Reading Value builds the external schema on first access and reuses it on every
                // later access.
                return externalSchema.Value;
            }

            // A URI that was never registered gives null, and TranslateRef passes that on as an
            // unresolved reference.
            return null;
        }

        /// <summary>
        /// Follows a chain of references until it reaches an object with no Ref. It returns null
        /// when an external target cannot be found or when the target is not of type U.
        /// </summary>
        protected U? TranslateRef<U, S>(U? obj, IDictionary<Uri, Lazy<S>>? externalSchemas, HashSet<BaseJsonObject> history)
            where U : BaseJsonObject where S : AbstractSwaggerSchema
        {
            // An object with no reference, or with an empty one, is already final; a null input is
            // also returned as is.
            if (!(obj?.Ref is { } path) || path.Length == 0)
            {
                return obj;
            }

            // History holds every object visited in this resolution chain, so meeting one again
            // means the chain loops.
            if (history.Contains(obj))
            {
                // Warns once per object for the whole parse, because CircularDependencies outlives
                // this call, then returns the object still unresolved.
                if (!CircularDependencies.Contains(obj))
                {
                    CircularDependencies.Add(obj);
                    Warnings.AddWarning("Circular dependency",
                        $"We found a circular dependency on '{obj.Ref}', so we weren’t able to import some elements.");
                }

                return obj;
            }

            // Recorded before the reference is followed, so a later step that points back here is
            // caught.
            history.Add(obj);

            string refPath = obj.Ref;
            if (TryGetReferenceToExternalFile(refPath, out string externalFilePath, out string localReference))
            {
                // An invalid URI has already produced an error in BuildExternalReferenceUri. A
                // missing external dictionary or a missing document also yields null.
                Uri resolvedUri = BuildExternalReferenceUri(externalFilePath);
                if (resolvedUri == null)
                    return null;
                if (externalSchemas == null)
                {
                    return null;
                }
                var externalDocument = GetExternalFileSchema(externalSchemas, resolvedUri);
                if (externalDocument == null)
                {
                    return null;
                }
                // Looks up the local part inside the external document, then passes that object
                // and the external URI to the subclass's ResolveRef before following any further
                // reference the object holds.
                BaseJsonObject actualObject = externalDocument.TranslateRef(localReference);
                ResolveRef(actualObject, resolvedUri);
                return TranslateRef(actualObject as U, externalSchemas, history);
            }

            // A local reference resolves against the main document and recurses, so a reference to
            // another reference is followed to its end.
            return TranslateRef(SwaggerDefinition.TranslateRef(obj.Ref) as U, externalSchemas, history);
        }


        internal Uri? BuildExternalReferenceUri(string url)
        {
            // Resolution is delegated together with SwaggerDefinitionURI; on failure an error, not
            // a warning, is recorded and null is returned.
            Uri? resolvedUri = SwaggerParserResolveRefVisitor.BuildExternalReferenceUri(SwaggerDefinitionURI, url);
            if (resolvedUri == null)
            {
                Warnings.AddError("Unable to resolve remote reference", $"'{url}' is not a valid URI");
                return null;
            }

            return resolvedUri;
        }


        internal static string? TruncateDescription(string? description)
        {
            // Example: a description of 2500 characters keeps its first 2000; shorter text is
            // returned whole, and null stays null.
            return description != null ? description[..Math.Min(description.Length, MaximumDescriptionLength)] : null;
        }

        private AbstractSwaggerSchema.TypeSchema TranslateAllOf(AbstractSwaggerSchema.TypeSchema typeSchema)
        {
            // Merges the properties of every allOf entry into this schema. Each entry's reference
            // is resolved and its own allOf is flattened first, so nested compositions contribute
            // their merged properties.
            if (typeSchema.AllOf is { } allOf && allOf.Any())
            {
                foreach (AbstractSwaggerSchema.TypeSchema refType in typeSchema.AllOf!)
                {
                    AbstractSwaggerSchema.TypeSchema other = TranslateAllOf(TranslateRef(refType)!);

                    if (other.Properties != null)
                    {
                        // Created on demand, so a schema that has only allOf entries still gets a
                        // property map.
                        typeSchema.Properties ??= new Dictionary<string, AbstractSwaggerSchema.TypeSchema>();
                        // Entries are merged in order, and AddRangeReplacing handles names that
                        // already exist.
                        typeSchema.Properties.AddRangeReplacing(other.Properties);
                    }
                }

                // The schema object is changed in place, so every holder of it sees the merged
                // properties. Clearing allOf makes a second call do nothing.
                typeSchema.AllOf = null;
            }

            return typeSchema;
        }

        protected ObjT? TranslateRef<ObjT>(ObjT obj) where ObjT : BaseJsonObject
        {
            // Starts a fresh history for each top-level resolution and uses the external documents
            // registered on this parser.
            return TranslateRef(obj, ExternalDefinitions, []);
        }

        /// <summary>
        /// Marked as non-user code, so a debugger set to Just My Code does not stop in this method
        /// for the expected parse exception.
        /// </summary>
        [DebuggerNonUserCode]
        internal string TryFormatJSON(string json)
        {
            try
            {
                // Parsing and then re-serializing with indentation pretty-prints valid JSON; any
                // failure returns the input unchanged.
                return JsonConvert.SerializeObject(JsonConvert.DeserializeObject(json), Formatting.Indented);
            }
            catch (Exception)
            {
                // not a JSON
                return json;
            }
        }

        protected string GetStringValue(string str, bool addQuotes)
        {
            return addQuotes ? $"\"{str}\"" : str;
        }

        protected string? GetFinalActionName(string? actionName, HTTPMethod key, string baseUrl, string path)
        {
            // A name is derived only when none was given and the path and base URL combine into an
            // absolute URI; otherwise the input name is returned, even when it is null or empty.
            if (string.IsNullOrEmpty(actionName) && Uri.TryCreate(path, UriKind.Relative, out Uri? uriPath) &&
                Uri.TryCreate(baseUrl, UriKind.Absolute, out Uri? baseURI))
            {
                // The name is built by RestActionDescriptor from the verb text, such as GET, and
                // from the base URL combined with the path.
                actionName = RestActionDescriptor.GetNameFromMethodAndUri(key.ToString(),
                    new Uri(baseURI, uriPath));
            }

            return actionName;
        }

        public override bool IsValid()
        {
            // False exactly when TryLoadDefinition failed during construction.
            return SwaggerDefinition != null;
        }

        public override bool IsVersionValid()
        {
            // SwaggerDefinition is read directly here, so IsValid is expected to hold first.
            return SwaggerDefinition.IsVersionValid();
        }

        internal string GetContentTypeFromTypeDefinition(AbstractTypeDefinition? type)
        {
            // Structures and lists are sent as JSON, binary simple types as raw octets, and
            // everything else, including a null type, as plain text.
            if (type is StructureDefinition or ListTypeDefinition)
            {
                return "application/json";
            }

            if (type?.UnderlyingSimpleType == SimpleType.BinaryData)
            {
                return "application/octet-stream";
            }

            return "text/plain";
        }

        /// <summary>
        /// Gets the name of the imported service based on the 'title' element
        /// of the 'info' section, or empty if the element's not present.
        /// </summary>
        /// <param name="info">Info element from swagger.</param>
        private string GetName(AbstractSwaggerSchema.InfoObject info)
        {
            // Order of preference: the info title, then a client name derived from the definition
            // URI, then an empty string.
            if (!string.IsNullOrEmpty(info.Title))
                return info.Title;

            if (SwaggerDefinitionURI != null)
                return RestActionDescriptor.GetClientNameFromHostname(SwaggerDefinitionURI);

            return string.Empty;
        }

        /// <summary>
        /// Gets the description of the imported service based on the 'description' element
        /// of the 'info' section.
        /// </summary>
        /// <param name="info">Info element from swagger.</param>
        private string GetDescription(AbstractSwaggerSchema.InfoObject info)
        {
            return info.Description;
        }

        /// <summary>
        /// Gets which is the input placement based on the 'in' element of the
        /// parameter representation
        /// </summary>
        protected InputPlacement GetParameterPlacement(string placement)
        {
            // Matching ignores case, so 'formData' and 'FormData' both map to the body. 'path',
            // 'query' and any value not listed go to the URL.
            switch (placement.ToLowerInvariant())
            {
                case "formdata":
                case "body":
                    return InputPlacement.BodyPlacement;
                case "header":
                    return InputPlacement.HeaderPlacement;
                case "path":
                case "query":
                default:
                    return InputPlacement.UrlPlacement;
            }
        }

        private string GetSwaggerURL()
        {
            return SwaggerDefinitionURI?.ToString() ?? "file://";
        }

        private ClientDefinition CreateClientDefinition(IRestService restService)
        {
            string name = GetName(SwaggerDefinition.Info);
            string description = GetDescription(SwaggerDefinition.Info);
            // GetAuthType must run before TokenUrl and Scopes are read, because it is what sets
            // them when OAuth2 is found.
            AuthenticationType authType = GetAuthType();
            string? tokenUrl = TokenUrl;
            string? scopes = Scopes;
            // The base URI is computed once and used both for the base URL text and to fetch the
            // favicon.
            Uri baseUri = GetBaseUri();
            string baseURL = GetBaseURL(baseUri);
            string swaggerURL = GetSwaggerURL();
            byte[]? favicon = FaviconUtils.GetIcon(restService, baseUri);


            return new ClientDefinition(name, description, authType, tokenUrl, scopes, favicon, baseURL, swaggerURL);
        }

        public ClientDefinition CreateClientDefinitionFromSwagger(IRestService restService)
        {
            // Order matters: client metadata comes first, then the top-level types, so the shared
            // type maps are filled before the subclass builds method definitions.
            ClientDefinition clientDefinition = CreateClientDefinition(restService);
            CreateTopLevelTypeDefinitions(clientDefinition);
            CreateMethodsDefinitions(clientDefinition);
            return clientDefinition;
        }

        protected Dictionary<HTTPMethod, O> GetOperations<O, P, R, H>(
            AbstractSwaggerSchema.PathItem<O, P, R, H> pathItem)
            where O : AbstractSwaggerSchema.AbstractOperation<P, R, H>
            where P : AbstractSwaggerSchema.AbstractParameter
            where R : AbstractSwaggerSchema.AbstractResponse<H>
            where H : AbstractSwaggerSchema.IHeader
        {
            // Only GET, POST, PUT, DELETE and PATCH are collected; any other operation on the path
            // is not turned into a method.
            var operations = new Dictionary<HTTPMethod, O>();
            // we ignore all other properties e.g. description etc
            if (pathItem.Get != null) operations[HTTPMethod.GET] = pathItem.Get;
            if (pathItem.Post != null) operations[HTTPMethod.POST] = pathItem.Post;
            if (pathItem.Put != null) operations[HTTPMethod.PUT] = pathItem.Put;
            if (pathItem.Delete != null) operations[HTTPMethod.DELETE] = pathItem.Delete;
            if (pathItem.Patch != null) operations[HTTPMethod.PATCH] = pathItem.Patch;

            return operations;
        }


        public IList<RESTMethod> GetMethods<O, P, R, H>(
            AbstractSwaggerSchema.PathsObject<O, P, R, H> paths)
            where O : AbstractSwaggerSchema.AbstractOperation<P, R, H>
            where P : AbstractSwaggerSchema.AbstractParameter
            where R : AbstractSwaggerSchema.AbstractResponse<H>
            where H : AbstractSwaggerSchema.IHeader
        {
            List<RESTMethod> methods = [];
            // The base URL is computed once and shared by every path.
            Uri baseUri = GetBaseUri();
            string baseURL = GetBaseURL(baseUri);
            foreach (var path in paths)
            {
                Dictionary<HTTPMethod, O> operations = GetOperations(path.Value);
                // Each path contributes one method for each supported verb it defines.
                methods.AddRange(CreateMethod<O, P, R, H>(baseURL, path.Key, operations));
            }

            return methods;
        }

        IList<RESTMethod> CreateMethod<O, P, R, H>(string baseUrl, string path,
                Dictionary<HTTPMethod, O> operations)
            where O : AbstractSwaggerSchema.AbstractOperation<P, R, H>
            where P : AbstractSwaggerSchema.AbstractParameter
            where R : AbstractSwaggerSchema.AbstractResponse<H>
            where H : AbstractSwaggerSchema.IHeader
        {
            List<RESTMethod> methods = [];
            // The counter restarts at 1 for each path and rises with each operation, so two
            // operations under one path that resolve to the same name still get distinct Ids.
            var methodNameCounter = 1;
            foreach (var operationPair in operations)
            {
                 // A null name falls back to RestDefaultMethodName; an empty name is kept as it
                 // is.
                 var actionName = GetFinalActionName(operationPair.Value.OperationId, operationPair.Key,
                 baseUrl, path) ?? RestDefaultMethodName;

                // The Id combines the runtime identity hash of the path string, the action name
                // and the counter. Example: GET and POST on the same path with operationIds
                // listPets and addPet give '<hash>_listPets_1' and '<hash>_addPet_2'.
                methods.Add(new RESTMethod {
                    Id = $"{RuntimeHelpers.GetHashCode(path)}_{actionName}_{methodNameCounter++}",
                    Path = path,
                    Name = actionName,
                    HTTPMethod = operationPair.Key
                });
            }

            return methods;
        }

        private StructureDefinition GetOrCreateStructureDefinition(string suggestedName,
            AbstractSwaggerSchema.TypeSchema typeSchema,
            bool createAttributes = true)
        {
            // Returns the existing structure for this schema whatever suggestedName is, so the
            // first name used wins.
            if (!createdStructureDefinitionsMap.TryGetValue(typeSchema, out StructureDefinition? structure))
            {
                structure = new StructureDefinition(suggestedName, TruncateDescription(typeSchema.Description));
                // Registered before attributes are built, so a property that refers back to this
                // schema finds this structure instead of recursing.
                createdStructureDefinitionsMap[typeSchema] = structure;
                // With createAttributes false, the structure stays empty until
                // CreateStructureAttributes() fills it after all top-level types exist.
                if (createAttributes)
                {
                    structuresWithAttributes.Add(structure);
                    CreateStructureAttributes(structure, typeSchema);
                }
            }

            return structure;
        }

        private void CreateStructureAttributes(StructureDefinition structure,
            AbstractSwaggerSchema.TypeSchema typeSchema)
        {
            if (typeSchema.Properties != null)
            {
                foreach (KeyValuePair<string, AbstractSwaggerSchema.TypeSchema?> pair in typeSchema.Properties)
                {
                    // Each property schema is resolved first, and a property whose reference
                    // cannot be resolved is skipped instead of failing the structure.
                    AbstractSwaggerSchema.TypeSchema childTypeSchema = TranslateRef(pair.Value)!;
                    if (childTypeSchema != null)
                    {
                        string propertyName = pair.Key;
                        string? description = TruncateDescription(childTypeSchema.Description);
                        // A property is mandatory when the parent schema's required list names it.
                        bool isMandatory = typeSchema.Required != null &&
                                           typeSchema.Required.Contains(pair.Key);
                        // Recursion is always on for attributes, so nested lists and structures
                        // are completed immediately.
                        AbstractTypeDefinition propertyType =
                            GetOrCreateTypeDefinition(propertyName, childTypeSchema, true);
                        string defaultValue = childTypeSchema.DefaultValue;
                        AttributeDefinition attribute =
                            new AttributeDefinition(propertyName, description, isMandatory, propertyType, defaultValue);
                        structure.AddAttribute(attribute);
                    }
                }
            }
        }

        private void CreateStructureAttributes()
        {
            // This is the second pass: it fills in structures created without attributes. ToArray
            // snapshots the map because building attributes can add new structures, and those are
            // already complete since they are made with recursion on.
            OSTrace.Debug("AbstractSwaggerParser: CreateStructureAttributes");
            foreach (KeyValuePair<AbstractSwaggerSchema.TypeSchema, StructureDefinition> pair in
                     createdStructureDefinitionsMap.ToArray())
            {
                if (structuresWithAttributes.Contains(pair.Value))
                {
                    continue;
                }

                CreateStructureAttributes(pair.Value, pair.Key);
            }
        }

        private ListTypeDefinition GetOrCreateListDefinition(string suggestedName,
            AbstractSwaggerSchema.TypeSchema typeSchema)
        {
            // As with structures, the first name used for a schema is the one the list keeps.
            if (!createdListDefinitionsMap.TryGetValue(typeSchema, out var list))
            {
                list = new ListTypeDefinition(suggestedName, TruncateDescription(typeSchema.Description));
                createdListDefinitionsMap[typeSchema] = list;
            }

            return list;
        }

        private void CreateListElementType(ListTypeDefinition listType, AbstractSwaggerSchema.TypeSchema typeSchema)
        {
            // Items is resolved before use; a missing or unresolvable items schema comes back
            // null, and the array is then rejected as invalid.
            AbstractSwaggerSchema.TypeSchema elementTypeSchema = TranslateRef(typeSchema.Items!)!;
            if (elementTypeSchema == null)
            {
                throw new InvalidSwaggerException($"Array '{listType.Name}' requires a sibling 'items' field");
            }

            // The name is taken from the unresolved items schema, so its reference, if it has one,
            // can supply the original type name.
            string suggestedName = GetNameForElementType(listType.Name, typeSchema.Items!);
            // Element types are built with recursion on and flagged as being inside a list.
            listType.ElementType = GetOrCreateTypeDefinition(suggestedName, elementTypeSchema, true, true);
        }

        private void CreateListElementTypes()
        {
            // Fills element types for every list that exists when the pass starts; a list created
            // during the pass is completed by its own recursive creation.
            OSTrace.Debug("AbstractSwaggerParser: CreateListElementTypes");
            foreach (KeyValuePair<AbstractSwaggerSchema.TypeSchema, ListTypeDefinition> pair in
                     createdListDefinitionsMap.ToArray())
            {
                CreateListElementType(pair.Value, pair.Key);
            }
        }

        private EnumDefinition GetEnumDefinition(string name, AbstractSwaggerSchema.TypeSchema typeSchema)
        {
            // When this exact schema has no enum yet, falls back to a match by content: the same
            // value count, the same name and description ignoring case, and the same values in any
            // order.
            if (!createdEnumsMap.TryGetValue(typeSchema, out EnumDefinition? value))
            {
                KeyValuePair<AbstractSwaggerSchema.TypeSchema, EnumDefinition> found = createdEnumsMap.FirstOrDefault(x =>
                    x.Key.Enum.Length == typeSchema.Enum.Length &&
                    x.Value.Name.EqualsIgnoreCase(name) &&
                    x.Value.Description.EqualsIgnoreCase(typeSchema.Description) &&
                    x.Key.Enum.HasSameElementsIgnoreOrder(typeSchema.Enum));

                // When nothing matches, the default pair comes back with a null Value, which tells
                // the caller to create a new enum.
                return found.Value;
            }

            return value;
        }

        private EnumDefinition GetOrCreateEnumDefinition(string name, AbstractSwaggerSchema.TypeSchema typeSchema)
        {
            EnumDefinition enumDefinition = GetEnumDefinition(name, typeSchema);

            if (enumDefinition == null)
            {
                string? description = typeSchema.Description;
                // The enum's underlying type comes from the schema's type and format; for example,
                // a string without a format gives Text, and an integer with int64 gives
                // LongInteger.
                var simpleTypeDef = new SimpleTypeDefinition(
                    (GetBasicTypeKindFromType(typeSchema.Type, typeSchema.Format)).ToSimpleType(),
                    typeSchema.WasTypeConvertedToString);
                enumDefinition = new EnumDefinition(name, description, simpleTypeDef, typeSchema.Enum);
                // Keyed by this schema, so later lookups with the same object skip the search by
                // content.
                createdEnumsMap[typeSchema] = enumDefinition;
            }

            return enumDefinition;
        }

        private bool IsPossibleEnum(AbstractSwaggerSchema.TypeSchema typeSchema)
        {
            // Arrays, objects and byte or binary strings are never turned into enums, even when
            // they list values.
            return typeSchema.Type != "array" &&
                   typeSchema.Type != "object" &&
                   !(typeSchema.Format?.IsOneOf("byte", "binary") ?? false);
        }

        private string GetNameForElementType(string listName, AbstractSwaggerSchema.TypeSchema elementTypeSchema)
        {
            // An inline element schema reuses the list name, adding 'Item' when the element is an
            // object and the list name does not already contain 'item' in any case; a referenced
            // element takes its original type name. Example: list 'Orders' with inline object
            // items gives 'OrdersItem', while 'OrderItems' stays 'OrderItems'.
            return (string.IsNullOrEmpty(elementTypeSchema?.Ref))
                ? listName + (!listName.ContainsIgnoreCase("item") && elementTypeSchema!.Type == "object"
                    ? "Item"
                    : string.Empty)
                : GetTypeOriginalName(elementTypeSchema)!;
        }

        private AbstractTypeDefinition GetOrCreateTopLevelTypeDefinition(ClientDefinition clientDefinition,
            (string, AbstractSwaggerSchema.TypeSchema) definition)
        {
            // Types are registered under GetTypesPath() plus the schema name, and a key that is
            // already registered is not created again.
            if (!clientDefinition.TypeDefinitions.TryGetValue(GetTypesPath() + definition.Item1, out var value))
            {
                // Built without recursion: structures get no attributes and lists no element types
                // until the later passes run.
                var type = GetOrCreateTypeDefinition(definition.Item1, definition.Item2, false);
                clientDefinition.AddTopLevelType(GetTypesPath() + definition.Item1, type);
            }

            return value!;
        }

        protected string InnerGetTypeSample(AbstractSwaggerSchema.TypeSchema schema, bool addQuotes = false)
        {
            string innerType = schema.Type ?? string.Empty;
            // A schema with no type but with properties is sampled as an object.
            if (string.IsNullOrEmpty(innerType) && schema.Properties is { Count: > 0 })
                innerType = "object";

            string format = schema.Format ?? string.Empty;
            StringBuilder sb;

            switch (innerType.ToLowerInvariant())
            {
                case "string":
                    switch (format.ToLowerInvariant())
                    {
                        case "date-time":
                            return GetStringValue(schema.Example?.ToString() ?? "2015-08-31T10:23:56Z", addQuotes);
                        case "date":
                            return GetStringValue(schema.Example?.ToString() ?? "2015-08-31", addQuotes);
                        case "time":
                            return GetStringValue(schema.Example?.ToString() ?? "10:23:56", addQuotes);
                        case "binary":
                        case "base64":
                            // A binary sample with no example is returned unquoted, even when
                            // addQuotes is true.
                            return schema.Example == null
                                ? "01010101"
                                : GetStringValue(schema.Example.ToString(), addQuotes);
                        default:
                            return GetStringValue(schema.Example?.ToString() ?? "string", addQuotes);
                    }
                case "integer":
                    switch (format.ToLowerInvariant())
                    {
                        case "int32":
                            return schema.Example?.ToString() ?? "1234567890";
                        case "int64":
                        case "long":
                            return schema.Example?.ToString() ?? "9876543210";
                        default:
                            return schema.Example?.ToString() ?? "1234567890";
                    }
                case "number":
                    return schema.Example?.ToString() ?? "15.07";
                case "boolean":
                    // Lower-cased so that an example such as True prints as the JSON literal true.
                    return (schema.Example?.ToString() ?? "true").ToLowerInvariant();
                case "array":
                    sb = new StringBuilder();
                    sb.AppendLine("[");
                    // The element is sampled through the subclass's GetTypeSample with quotes on,
                    // giving a JSON array with one element.
                    sb.AppendLine(GetTypeSample(schema.Items!, true));
                    sb.Append("]");
                    return sb.ToString().ToString();
                case "file":
                    return schema.Example == null
                        ? "01010101"
                        : GetStringValue(schema.Example.ToString(), addQuotes);
                case "object":
                    sb = new StringBuilder();
                    if (schema.Properties != null)
                    {
                        sb.AppendLine("{");
                        foreach (KeyValuePair<string, AbstractSwaggerSchema.TypeSchema?> pair in schema.Properties)
                        {
                            sb.AppendLine($"  \"{pair.Key}\" : {GetTypeSample(pair.Value!, true)},");
                        }

                        sb.Append("}");
                        // Every property line ends with a comma, and removing the last comma in
                        // the text drops the trailing one. Example: properties id (int32) and name
                        // (string) render as id : 1234567890 and name : "string", and only the
                        // comma after name is removed.
                        int commaIndex = sb.ToString().LastIndexOf(',');
                        if (commaIndex >= 0)
                        {
                            sb.Remove(commaIndex, 1);
                        }
                    }
                    else if (schema.Example is not null)
                    {
                        // An object without properties falls back to its example text; with
                        // neither, an empty string is returned.
                        sb.AppendLine(schema.Example.ToString()!);
                    }

                    return sb.ToString();
            }

            // A type that is unknown or missing is sampled like a plain string.
            return GetStringValue(schema.Example?.ToString() ?? "string", addQuotes);
        }

        /// <summary>
        /// Maps a type and format to a kind, ignoring case, and treats missing values as empty.
        /// Example: ('integer', null) gives Integer, ('integer', 'int64') gives LongInteger, and an
        /// unknown type gives Text.
        /// </summary>
        protected static TypeKind GetBasicTypeKindFromType(string? type, string? format)
        {
            type = type ?? string.Empty;
            format = format ?? string.Empty;

            switch (type.ToLowerInvariant())
            {
                case "string":
                    switch (format.ToLowerInvariant())
                    {
                        case "date-time":
                            return BridaNia.Model.Plugins.TypeKind.DateTime;
                        case "date":
                            return BridaNia.Model.Plugins.TypeKind.Date;
                        case "time":
                            return BridaNia.Model.Plugins.TypeKind.Time;
                        case "binary":
                        case "base64":
                            return BridaNia.Model.Plugins.TypeKind.BinaryData;
                    }

                    return BridaNia.Model.Plugins.TypeKind.Text;
                case "file":
                    return BridaNia.Model.Plugins.TypeKind.BinaryData;
                case "integer":
                    switch (format.ToLowerInvariant())
                    {
                        case "int32":
                            return BridaNia.Model.Plugins.TypeKind.Integer;
                        case "int64":
                        case "long":
                            return BridaNia.Model.Plugins.TypeKind.LongInteger;
                    }

                    return BridaNia.Model.Plugins.TypeKind.Integer;
                case "number":
                    return BridaNia.Model.Plugins.TypeKind.Decimal;
                case "boolean":
                    return BridaNia.Model.Plugins.TypeKind.Boolean;
                case "array":
                    return BridaNia.Model.Plugins.TypeKind.List;
                case "object":
                    return BridaNia.Model.Plugins.TypeKind.Structure;
            }

            return BridaNia.Model.Plugins.TypeKind.Text;
        }

        /// <summary>
        /// Create an AbstractTypeDefinition if it does not exist
        /// </summary>
        /// <param name="key">Name attributed to the created AbstractTypeDefinition when created.
        /// This parameters only matters if the AbstractTypeDefinition is created</param>
        protected AbstractTypeDefinition? GetOrCreateTypeDefinition(string key,
            AbstractSwaggerSchema.TypeSchema typeSchema,
            bool recurse = true, bool insideList = false)
        {
            //add the loaded types to the statistics
            Statistics.RegisterTypes(typeSchema);
            // Resolution happens after the statistics record the original schema, and a reference
            // that resolves to nothing makes the result null.
            typeSchema = TranslateRef(typeSchema)!;
            if (typeSchema == null)
            {
                return null;
            }

            // A schema that has properties but no type is marked as an object.
            if (string.IsNullOrEmpty(typeSchema.Type) && typeSchema.Properties != null &&
                typeSchema.Properties.Any())
            {
                typeSchema.PossibleTypes = new PossibleTypes { "object" };
            }

            // allOf is merged into the schema in place, and processing continues with the merged
            // schema.
            if (typeSchema.AllOf != null && typeSchema.AllOf.Any())
            {
                typeSchema.PossibleTypes = new PossibleTypes { "object" };
                typeSchema = TranslateAllOf(typeSchema);
            }
            else if (typeSchema.OneOf != null && typeSchema.OneOf.Any())
            {
                // Each oneOf alternative becomes its own definition, named after the key with a
                // running suffix such as Pet_DataType1 and Pet_DataType2, and all of them are
                // wrapped in a OneOfTypeDefinition that is not cached.
                typeSchema.PossibleTypes = new PossibleTypes { "object" };
                var typeDefinitions = new List<AbstractTypeDefinition>();
                var count = 0;
                foreach (AbstractSwaggerSchema.TypeSchema childTypeSchema in typeSchema.OneOf)
                {
                    typeDefinitions.Add(GetOrCreateTypeDefinition($"{key}_DataType{++count}", childTypeSchema, recurse, insideList)!);
                }

                return new OneOfTypeDefinition(key, typeSchema.Description, typeDefinitions);
            }

            if (IsSimpleType(typeSchema))
            {
                // An enum needs the feature switch, listed values and a type that IsPossibleEnum
                // accepts; otherwise a plain simple type is made.
                if (EnumsAreSupported && typeSchema.Enum != null && IsPossibleEnum(typeSchema))
                {
                    return GetOrCreateEnumDefinition(key, typeSchema);
                }
                else
                {
                    return new SimpleTypeDefinition(
                        (GetBasicTypeKindFromType(typeSchema.Type, typeSchema.Format)).ToSimpleType(),
                        typeSchema.WasTypeConvertedToString);
                }
            }
            else if (typeSchema.Type == "array")
            {
                // With recurse false, the element type is left empty for CreateListElementTypes to
                // fill.
                ListTypeDefinition list = GetOrCreateListDefinition(key, typeSchema);
                if (recurse)
                {
                    CreateListElementType(list, typeSchema);
                }

                return list;
            }
            else if (typeSchema.Type == "object")
            {
                // recurse also decides whether the structure's attributes are built now or in the
                // later pass.
                return GetOrCreateStructureDefinition(key, typeSchema, recurse);
            }
            else
            {
                // Any other type, including none at all, becomes Text, unless it is 'file', which
                // becomes binary data.
                return typeSchema.Type == "file"
                    ? SimpleTypeDefinition.Get(SimpleType.BinaryData)
                    : SimpleTypeDefinition.Get(SimpleType.Text);
            }
        }

        private bool IsSimpleType(AbstractSwaggerSchema.TypeSchema typeSchema)
        {
            // The check ignores case, and a null type is not simple.
            switch (typeSchema.Type?.ToLowerInvariant())
            {
                case "string":
                case "integer":
                case "number":
                case "boolean":
                    return true;
                default:
                    return false;
            }
        }

        private void CreateTopLevelTypeDefinitions(ClientDefinition clientDefinition)
        {
            OSTrace.Debug($"{nameof(AbstractSwaggerParser<AbstractSwaggerSchema>)}: {nameof(CreateTopLevelTypeDefinitions)} (Client: {clientDefinition.Name})");
            if (GetTopLevelTypeSchemas() is { } typeSchemas)
            {
                // Each top-level schema is resolved first, and an entry whose reference does not
                // resolve is dropped.
                var definitions = from kvp in typeSchemas
                                  select (Key: kvp.Key, TypeSchema: TranslateRef(kvp.Value));

                // Sorting puts every non-array type before every array type, and OrderBy keeps
                // document order within each group.
                var definitionsAsDicts = from def in definitions
                                         where def.TypeSchema != null
                                         orderby def.TypeSchema.Type == "array" ? 1 : 0
                                         select (def.Key, def.TypeSchema);


                foreach ((string typeName, AbstractSwaggerSchema.TypeSchema typeSchema) in definitionsAsDicts)
                    GetOrCreateTopLevelTypeDefinition(clientDefinition, (typeName, typeSchema));

                // Lists are completed before structures get their attributes, and both passes
                // reuse the types already registered in the maps.
                CreateListElementTypes();
                CreateStructureAttributes();
            }
        }
    }
}
