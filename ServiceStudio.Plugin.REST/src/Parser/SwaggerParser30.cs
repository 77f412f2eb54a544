/*
 * Turns a deserialized OpenAPI 3.0 document into a ClientDefinition. CreateMethodsDefinitions
 * walks every path, and CreateMethodDefinition builds one MethodDefinition per operation of that
 * path. Each method is filled in a fixed order: query, path and header inputs, then the request
 * body, then outputs, then request and response samples, because the form sample is built from the
 * inputs already added. For request and response bodies, one media type is picked from the content
 * map, and its format is then refined from the type definition built for its schema. Two pieces of
 * state live on the instance: samplesCache, shared by all GetTypeSample calls, and Flow, set when
 * an OAuth2 client-credentials scheme is accepted.
 */
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.Exceptions;
using ServiceStudio.Plugin.REST.ModelDefinition;
using ServiceStudio.Plugin.REST.ModelDefinition.Types;
using ServiceStudio.PluginAPI.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.REST.Parser
{
    internal partial class SwaggerParser30 : AbstractSwaggerParser<SwaggerParser30.SwaggerSchema30>
    {
        /// <summary>
        /// Keyed by schema object, so a schema reached from several places gets its sample built
        /// once. Entries are kept for the parser's lifetime. While a sample is being built, the
        /// entry holds "null" so that recursion back into the same schema can stop.
        /// </summary>
        private readonly Dictionary<AbstractSwaggerSchema.TypeSchema, string> samplesCache = new Dictionary<AbstractSwaggerSchema.TypeSchema, string>();

        public SwaggerParser30(string json, Uri definitionURI = null)
            : base(json, definitionURI)
        {
            // Runs after the base constructor, so it registers whatever SwaggerDefinition holds at
            // that point.
            Statistics.RegisterServerEndpoints(SwaggerDefinition);
        }

        public override string VersionName { get { return "Open API 3.0"; } }

        /// <summary>
        /// Raw value of the document's "openapi" field, or null when there is no definition.
        /// </summary>
        public override string VersionNumber { get { return SwaggerDefinition?.OpenApi; } }

        public override IEnumerable<UnparsedAttributeInfo> GetUnparsedAttributesInfo()
        {
            if (SwaggerDefinition == null)
            {
                // Without a definition there is nothing to visit. Otherwise the visitor's result
                // over the whole definition is returned.
                return Enumerable.Empty<UnparsedAttributeInfo>();
            }
            var collector = new CollectUnparsedAttributesVisitor30();
            return collector.Visit(SwaggerDefinition);
        }

        /// <summary>
        /// Chooses one server URL when the document lists several. It receives the API title and
        /// the full server array and returns the URL text to use.
        /// </summary>
        public Func<string, SwaggerSchema30.ServerObject[], string> GetBaseUriServer { get; set; }

        /// <summary>
        /// Holds the clientCredentials flow found by the last IsOAuth2ClientCredentialsDefinition
        /// call that accepted one.
        /// </summary>
        private SwaggerSchema30.FlowObject Flow { get; set; }

        public override Uri GetBaseUri()
        {
            string baseURIOriginal;
            // The callback is consulted only when there are two or more servers. With one server
            // or none, the first URL or an empty string is used.
            if (GetBaseUriServer != null && SwaggerDefinition.Servers != null && SwaggerDefinition.Servers.Count() > 1)
            {
                baseURIOriginal = GetBaseUriServer(SwaggerDefinition.Info.Title, SwaggerDefinition.Servers);
            }
            else
            {
                baseURIOriginal = SwaggerDefinition.Servers?.FirstOrDefault()?.Url ?? String.Empty;
            }

            if (IsLocalFile)
            {
                // Local files cannot supply a base, so the server URL is parsed alone and may stay
                // relative. If parsing fails, TryCreate leaves baseUri null and null is returned.
                Uri.TryCreate(baseURIOriginal, UriKind.RelativeOrAbsolute, out Uri baseUri);
                return baseUri;
            }
            else
            {
                // Resolved against the definition's own URI. An empty server URL resolves to that
                // URI itself. "/" is used only when the callback returned null, and it resolves to
                // the root of the definition's host. A server of "/v1" becomes the host's "/v1".
                Uri.TryCreate(SwaggerDefinitionURI, baseURIOriginal ?? "/", out Uri baseUri);
                return baseUri;
            }
        }

        protected override string GetBaseURL(Uri baseUri) =>
            baseUri?.ToString();

        /// <summary>
        /// Null when the document has no components section.
        /// </summary>
        protected override IDictionary<string, AbstractSwaggerSchema.TypeSchema> GetTopLevelTypeSchemas()
        {
            return SwaggerDefinition.Components?.Schemas;
        }

        protected override void CreateMethodsDefinitions(ClientDefinition clientDefinition)
        {
            // One call per path. A path with GET and POST yields two methods.
            foreach (var pathItem in SwaggerDefinition.Paths)
            {
                CreateMethodDefinition(clientDefinition, pathItem.Key, pathItem.Value);
            }
        }

        private void CreateMethodDefinition(ClientDefinition clientDefinition, string path, AbstractSwaggerSchema.PathItem<SwaggerSchema30.Operation30, SwaggerSchema30.Parameter30, SwaggerSchema30.Response30, SwaggerSchema30.Header30> pathItem)
        {
            var baseURL = clientDefinition.BaseURL;
            var dictPathObjects = GetOperations(pathItem);
            // A 1-based counter over the operations of this path only. It keeps ids distinct when
            // two operations end up with the same method name.
            var indexOperation = 1;
            foreach (var pathObject in dictPathObjects)
            {
                var operation = pathObject.Value;
                //Figure out methodname
                var methodName = operation.OperationId;
                // OperationId may be null here. The HTTP verb key, base URL and path are passed so
                // a name can still be produced, and the default name is used only when none comes
                // back.
                methodName = GetFinalActionName(methodName, pathObject.Key, baseURL, path);
                if (methodName is null)
                {
                    methodName = RestDefaultMethodName;
                }
                // RuntimeHelpers.GetHashCode is identity-based. It hashes this string instance
                // rather than its text and is not stable across process runs. An id looks like
                // "<hash>_GetPet_2" for the second operation of the path.
                var operationId = $"{RuntimeHelpers.GetHashCode(path)}_{methodName}_{indexOperation++}";
                var description = TruncateDescription(operation.Description);
                var methodDefinition = new MethodDefinition(operationId, methodName, description, path, pathObject.Key);
                clientDefinition.AddMethod(methodDefinition);

                // Operation-level parameters are added first, and the request body is created only
                // in this call. Path-item parameters therefore come after the body inputs.
                CreateActionInputParameters(methodDefinition, operation, operation.Parameters, true);
                CreateActionInputParameters(methodDefinition, operation, pathItem.Parameters, false);

                //Create Path Item Parameters for the Statistics
                Statistics.RegisterParametersUnderPath(pathItem);

                // Outputs are created before the samples. The samples are built separately, so the
                // sample may come from a different status code than the outputs.
                CreateActionOutputParameters(methodDefinition, operation);

                // Must run after the input calls, because the form-encoded sample is built from
                // the FormData inputs already on the method.
                CreateActionRequestSamples(methodDefinition, operation);
                CreateActionResponseSample(methodDefinition, operation);
            }
        }

        /// <summary>
        /// Every parameter goes through TranslateRef, and any that resolve to null are skipped.
        /// Cookie parameters are dropped. A parameter without a schema becomes a Text input. The
        /// location label also decides whether the request body is processed.
        /// </summary>
        private void CreateActionInputParameters(MethodDefinition methodDefinition, SwaggerSchema30.Operation30 operation, IEnumerable<SwaggerSchema30.Parameter30> parameters, bool areParametersFromOperation)
        {
            string parametersLocation = areParametersFromOperation ? "Operation" : "Path";
            OSTrace.Debug($"{nameof(SwaggerSchema30)}: {nameof(CreateActionInputParameters)} (Method: {methodDefinition.Name}, Location: {parametersLocation})");
            
            if (parameters != null)
            {
                foreach (SwaggerSchema30.Parameter30 parameter in parameters.Select(p => TranslateRef(p)))
                {
                    if (parameter is null) { continue; }

                    InputLocation placement = ParseInputPlacement(parameter.In);

                    //Ignore cookie parameters, because we do not support them yet
                    if (placement == InputLocation.Cookie) { continue; }

                    AbstractTypeDefinition type;
                    if (parameter.Schema != null)
                    {
                        // The parameter name is used as the type name when the schema needs a new
                        // type definition.
                        type = GetOrCreateTypeDefinition(parameter.Name, parameter.Schema);
                    }
                    else
                    {
                        type = SimpleTypeDefinition.Get(SimpleType.Text);
                    }

                    var input = new InputDefinition(parameter.Name, parameter.Description, type, parameter.Required, placement);
                    methodDefinition.AddInput(input);
                }
            }
            // The body is handled only on the operation pass, so path-item parameters never add a
            // second body.
            if (parametersLocation == "Operation")
            {
                CreateActionBodyInputParameters(methodDefinition, operation.RequestBody);
            }
        }

        /**
         * This method checks if the 'Encoding' parts have a specific acceptable content-type.
         * 
         * If it does, its content-type will be analysed and replaced if needed.
         * If it doesn't, no content type will be defined in the parts (i.e. this will continue as it is).
         * 
         * @param encodings The encodings dictionary
         * @param methodDefinition The method the encodings refer to
         * */
        private void AnalyseEncodingParts(Dictionary<string, SwaggerSchema30.ContentTypeAndHeaderObject> encodings, MethodDefinition methodDefinition)
        {
            foreach (KeyValuePair<string, SwaggerSchema30.ContentTypeAndHeaderObject> encoding in encodings)
            {
                var partName = encoding.Key;
                var content = encoding.Value.ContentType;

                // SingleOrDefault throws if two body inputs share the part name. Parts with no
                // matching body input are ignored.
                var input = methodDefinition.Inputs.SingleOrDefault(s => s.Name == partName && s.Location == InputLocation.Body);

                if (input != null && !content.IsNullOrEmpty())
                {
                    var acceptableContents = content.Split(',');
                    acceptableContents = acceptableContents.Where(content => !String.IsNullOrEmpty(content)).ToArray();

                    if (acceptableContents.All(content => content.EndsWith("/*")))
                    {
                        content = GetContentTypeFromTypeDefinition(input.Type);
                        Warnings.AddWarning("Wildcard media type in content-type", $"Multipart input '{partName}' from method '{methodDefinition.Name}' allows wildcard media types ({String.Join(", ", acceptableContents)}). Thus, '{content}' was chosen by default. You can still edit this property.");

                    }
                    else
                    {
                        var typedAcceptableContents = acceptableContents.Where(content => !content.EndsWith("/*")).ToArray();
                        content = typedAcceptableContents[0].Trim();

                        // Warns when more than one concrete type remained, or when any wildcard
                        // entry was discarded.
                        if (typedAcceptableContents.Length > 1 || !typedAcceptableContents.SequenceEqual(acceptableContents))
                        {
                            Warnings.AddWarning("More than one acceptable content-type", $"Multipart input '{partName}' from method '{methodDefinition.Name}' had more than one acceptable encoding ({String.Join(",", acceptableContents)}). Thus, '{content}' was chosen to set the content-type of this part. You can still edit this property.");
                        }
                    }

                    input.ContentType = content.Trim();
                }
            }
        }

        private void CreateActionBodyInputParameters(MethodDefinition methodDefinition, SwaggerSchema30.RequestBody requestBody)
        {
            OSTrace.Debug($"{nameof(SwaggerSchema30)}: {nameof(CreateActionBodyInputParameters)} (Method: {methodDefinition.Name})");

            if ((requestBody = TranslateRef(requestBody)) is null) { return; }
            // A body with no content map has no media type, so nothing is added.
            if (GetRequestBodyContent(requestBody, out string mimeType, out RequestFormat format, MultipartIsSupported) is not SwaggerSchema30.MediaTypeObject mediaTypeObject) { return; }

            // Provisional value. The default branch below may replace it after looking at the
            // built type.
            methodDefinition.RequestFormat = format;

            switch (format)
            {
                case RequestFormat.FormURLEncoded:
                    {

                        // The form schema may itself be a reference, so it is resolved before its
                        // properties are read.
                        var schemaForForm = TranslateRef(mediaTypeObject.Schema);
                        if(schemaForForm is null) { return; }
                        if (schemaForForm.Properties != null)
                        {
                            foreach (var property in schemaForForm.Properties)
                            {
                                // Only the properties that have 'required' set to true for the schema are expected to be REQUIRED
                                var isRequired = requestBody.Required && (schemaForForm.Required == null || schemaForForm.Required.Contains(property.Key));

                                AbstractTypeDefinition paramType = GetOrCreateTypeDefinition(property.Key, property.Value);
                                var input = new InputDefinition(property.Key, property.Value.Description, paramType, isRequired, InputLocation.FormData);
                                methodDefinition.AddInput(input);
                            }
                        }
                        else
                        {
                            // Form-encoded bodies are only accepted as objects. A schema without
                            // properties aborts parsing of the whole document.
                            throw new InvalidSwaggerException($"Unexpected type '{schemaForForm.Type}' for media type '{mimeType}, expected type 'object''");
                        }
                        break;
                    }

                case RequestFormat.MultipartFormat:
                    {
                        // Each property becomes a separate body part. A property is required when
                        // the schema has no required list or when the list names it. With required
                        // ["file"] and properties file and name, only file is required.
                        if (mediaTypeObject.Schema.Properties != null)
                        {
                            foreach (var prop in mediaTypeObject.Schema.Properties)
                            {
                                AbstractTypeDefinition paramType = GetOrCreateTypeDefinition(prop.Key, prop.Value);
                                var input = new InputDefinition(prop.Key, prop.Value.Description, paramType, mediaTypeObject.Schema.Required == null || mediaTypeObject.Schema.Required.Contains(prop.Key), InputLocation.Body);
                                methodDefinition.AddInput(input);
                            }
                        }
                        else
                        {
                            // An unnamed multipart body takes the first required entry as its
                            // name, or "Request" when there is none.
                            var inputName = mediaTypeObject.Schema.Required.IsNullOrEmpty() ? "Request" : mediaTypeObject.Schema.Required.FirstOrDefault();
                            AbstractTypeDefinition paramType = GetOrCreateTypeDefinition(inputName, mediaTypeObject.Schema);
                            var input = new InputDefinition(inputName, requestBody.Description, paramType, requestBody.Required, InputLocation.Body, false);

                            methodDefinition.AddInput(input);
                        }
                        break;
                    }

                default:
                    {
                        // For a binary media type the input is BinaryData whatever its schema
                        // says.
                        var useBinaryFormat = format == RequestFormat.Binary;
                        var typeDefinition = GetBodyParameterType(methodDefinition.Name + "_Request", mediaTypeObject.Schema, useBinaryFormat);

                        if (format == RequestFormat.None)
                        {
                            // When no known media type matched, or the media type is JSON, the
                            // format follows the built type. For example, application/json with a
                            // string schema is sent as PlainText.
                            format = ChooseRequestFormatBasedOnTypeShema(typeDefinition);
                        }

                        if (format == RequestFormat.JSON)
                        {
                            format = ChooseRequestFormatBasedOnTypeShema(typeDefinition);
                        }

                        var input = new InputDefinition("Request", requestBody.Description, typeDefinition, requestBody.Required, InputLocation.Body);
                        methodDefinition.AddInput(input);

                        // Replaces the provisional format set before the switch.
                        methodDefinition.RequestFormat = format;

                        break;
                    }
            }

            // Explicit encoding entries are applied first, so their content types are not
            // overwritten by the derived defaults below.
            if (format == RequestFormat.MultipartFormat && mediaTypeObject.Encoding != null)
            {
                AnalyseEncodingParts(mediaTypeObject.Encoding, methodDefinition);
            }

            if (format == RequestFormat.MultipartFormat)
            {
                // Walks every input of the method, not only body parts, and fills any empty
                // ContentType from the input's type.
                foreach (InputDefinition input in methodDefinition.Inputs)
                {
                    if (input.ContentType.IsEmpty())
                    {
                        input.ContentType = GetContentTypeFromTypeDefinition(input.Type);
                    }
                }
            }
        }

        private void CreateActionRequestSamples(MethodDefinition methodDefinition, SwaggerSchema30.Operation30 operation)
        {
            SwaggerSchema30.RequestBody requestBody = TranslateRef(operation.RequestBody);
            if (requestBody is null) { return; }
            if (GetRequestBodyContent(requestBody, out string mimeType, out RequestFormat format, MultipartIsSupported) is not SwaggerSchema30.MediaTypeObject mediaTypeObject) { return; }

            switch (format)
            {
                case RequestFormat.FormURLEncoded:
                    // With inputs a and b, this produces "a={a}&b={b}".
                    IEnumerable<string> parameters = methodDefinition.Inputs.Where(input => input.Location == InputLocation.FormData).Select(input => $"{input.Name}={{{input.Name}}}");
                    methodDefinition.FormURLEncodedRequestSample = string.Join("&", parameters);
                    break;
                case RequestFormat.MultipartFormat:
                    if (mediaTypeObject.Schema.Properties != null)
                    {
                        methodDefinition.OtherRequestSample = methodDefinition.CreateMultipartPayload(mediaTypeObject.Schema.Properties, this);
                    }
                    else
                    {
                        var inputName = mediaTypeObject.Schema.Required.IsNullOrEmpty() ? "Request" : mediaTypeObject.Schema.Required.FirstOrDefault();
                        Warnings.AddWarning("Multipart input body without name", $"The input body's name from the method '{methodDefinition.Name}' is not defined. Thus, the name '{inputName}' was chosen. You can still edit this property.");

                        // An unnamed multipart body is wrapped as a single part under the chosen
                        // name, so the same payload builder can be used as for named properties.
                        var properties = new Dictionary<string, AbstractSwaggerSchema.TypeSchema>
                        {
                            { inputName, mediaTypeObject.Schema }
                        };
                        methodDefinition.OtherRequestSample = methodDefinition.CreateMultipartPayload(properties, this);
                    }
                    break;
                default:
                    if (mediaTypeObject.Schema != null)
                    {
                        // Any format other than form-encoded or multipart uses the schema sample,
                        // formatted as JSON when possible.
                        methodDefinition.OtherRequestSample = TryFormatJSON(GetTypeSample(mediaTypeObject.Schema));
                    }
                    break;
            }
        }

        private static SwaggerSchema30.MediaTypeObject GetRequestBodyContent(SwaggerSchema30.RequestBody requestBody, out string mimeType, out RequestFormat format, bool multipartIsSupported)
        {
            // Pairs each content entry with its recognized format, or null if the media type is
            // not recognized.
            var indexedFormats = requestBody.Content?.Select(c => (mimeType: c.Key, format: GetRequestFormatByMediaType(c.Key, multipartIsSupported), content: c.Value));
            if (indexedFormats is not null)
            {
                // Takes the first entry with a recognized format, in the order Content enumerates.
                // If none is recognized, the first entry is used and format gets the enum's zero
                // value. An empty map yields a default tuple, whose null content makes callers
                // return.
                var preferredContentType = indexedFormats.FirstOrDefault(c => c.format != null);
                if (preferredContentType.mimeType is null)
                {
                    preferredContentType = indexedFormats.FirstOrDefault();
                }
                mimeType = preferredContentType.mimeType;
                format = preferredContentType.format ?? default;
                return preferredContentType.content;
            }
            else
            {
                mimeType = null;
                format = RequestFormat.None;
                return null;
            }
        }

        /// <summary>
        /// Any underlying simple type other than BinaryData maps to PlainText, BinaryData maps to
        /// Binary, and anything else maps to JSON.
        /// </summary>
        private static RequestFormat ChooseRequestFormatBasedOnTypeShema(AbstractTypeDefinition type) => type.UnderlyingSimpleType switch {
            { } simpleType when simpleType != SimpleType.BinaryData
                => RequestFormat.PlainText,
            SimpleType.BinaryData => RequestFormat.Binary,
            _ => RequestFormat.JSON,
        };

        /// <summary>
        /// Exact, case-sensitive match, so "application/json; charset=utf-8" is not recognized.
        /// Multipart is reported as unrecognized when it is not supported, and the selection then
        /// prefers another media type.
        /// </summary>
        private static RequestFormat? GetRequestFormatByMediaType(string mediaType, bool multipartIsSupported)
        {
            switch (mediaType)
            {
                case "application/json":
                    return RequestFormat.JSON;
                case "application/octet-stream":
                    return RequestFormat.Binary;
                case "application/x-www-form-urlencoded":
                    return RequestFormat.FormURLEncoded;
                case "text/plain":
                    return RequestFormat.PlainText;
                case "multipart/form-data":
                    if (multipartIsSupported)
                    {
                        return RequestFormat.MultipartFormat;
                    }
                    else
                    {
                        return null;
                    }
                default:
                    return null;
            }
        }

        private static InputLocation ParseInputPlacement(string location)
        {
            location.CheckRequiredBySpec("In");

            // Matching ignores case. Any unknown location, like "query" itself, is treated as
            // Query.
            switch (location.ToLowerInvariant())
            {
                case "path":
                    return InputLocation.Path;
                case "header":
                    return InputLocation.Header;
                case "cookie":
                    return InputLocation.Cookie;
                case "query":
                default:
                    return InputLocation.Query;
            }
        }

        private void CreateResponse(MethodDefinition methodDefinition, SwaggerSchema30.Response30 okResponse)
        {
            OSTrace.Debug($"{nameof(SwaggerSchema30)}: {nameof(CreateResponse)} (Method: {methodDefinition.Name})");

            // Response references are resolved first. A response that resolves to null adds no
            // outputs.
            okResponse = TranslateRef(okResponse);
            if (okResponse is null) { return; }

            var responseMediaType = GetResponseBodyContent(okResponse, out ResponseFormat format);
            //Only prepares the response type if there is a schema associated, otherwise we use the default Content-Type and empty result 
            if (responseMediaType?.Schema != null)
            {
                bool useBinaryFormat = format == ResponseFormat.Binary;
                var type = GetBodyParameterType(methodDefinition.Name + "_Response", responseMediaType.Schema, useBinaryFormat);

                if (format == ResponseFormat.None)
                {
                    format = ChooseResponseFormatBasedOnTypeShema(type);
                }
                // A JSON media type whose schema is a simple type, such as an integer, is read as
                // plain text instead.
                if (format == ResponseFormat.JSON && type is not StructureDefinition and not ListTypeDefinition)
                {
                    format = ResponseFormat.PlainText;
                }

                // The single body output is always named "Response" and carries the schema's
                // default value.
                var output = new OutputDefinition("Response", okResponse.Description, type, OutputPlacement.BodyPlacement, responseMediaType.Schema.DefaultValue);
                methodDefinition.AddOutput(output);

                methodDefinition.ResponseFormat = format;
            }

            if (okResponse.Headers != null)
            {
                foreach (var headerKVP in okResponse.Headers)
                {
                    var header = TranslateRef(headerKVP.Value);
                    if (header is null) { return; }
                    // Each response header becomes a header output, typed from its schema and
                    // named after the header key.
                    var paramType = GetOrCreateTypeDefinition(headerKVP.Key, header.Schema);
                    var output = new OutputDefinition(headerKVP.Key, header.Description, paramType, OutputPlacement.HeaderPlacement, header.Schema.DefaultValue);
                    methodDefinition.AddOutput(output);
                }
            }
        }

        /// <summary>
        /// Structures and lists map to JSON, a BinaryData simple type maps to Binary, and
        /// everything else maps to PlainText.
        /// </summary>
        private static ResponseFormat ChooseResponseFormatBasedOnTypeShema(AbstractTypeDefinition type) => type switch {
            StructureDefinition or ListTypeDefinition
                => ResponseFormat.JSON,
            { UnderlyingSimpleType: SimpleType.BinaryData }
                => ResponseFormat.Binary,
            _ => ResponseFormat.PlainText,
        };

        private static ResponseFormat? GetResponseFormatByMediaType(string mediaType) => mediaType switch {
            "application/json" => ResponseFormat.JSON,
            "application/octet-stream" => ResponseFormat.Binary,
            "text/plain" => ResponseFormat.PlainText,
            _ => null,
        };

        private static SwaggerSchema30.MediaTypeObject GetResponseBodyContent(SwaggerSchema30.Response30 response, out ResponseFormat format)
        {
            var indexedFormats = response.Content?.Select(c => (mimeType: c.Key, format: GetResponseFormatByMediaType(c.Key), content: c.Value));
            if (indexedFormats is not null)
            {
                // A single entry is used whatever its format. With several entries, the first
                // recognized one wins, and failing that the first entry is used. Count enumerates
                // the projection once more.
                var preferredContentType = indexedFormats.Count() > 1 ? indexedFormats.FirstOrDefault(c => c.format != null) : indexedFormats.SingleOrDefault();
                if (preferredContentType.mimeType is null)
                {
                    preferredContentType = indexedFormats.FirstOrDefault();
                }

                format = preferredContentType.format ?? default;
                return preferredContentType.content;
            }
            else
            {
                format = ResponseFormat.None;
                return null;
            }
        }

        /// <summary>
        /// The order is significant: callers stop at the first code in this order that yields a
        /// result.
        /// </summary>
        protected override string[] GetOkResponseStatusCodes()
        {
            return new[] { "200", "201", "2XX", "default" };
        }

        private void CreateActionOutputParameters(MethodDefinition methodDefinition, SwaggerSchema30.Operation30 operation)
        {
            OSTrace.Debug($"{nameof(SwaggerSchema30)}: {nameof(CreateActionOutputParameters)} (Method: {methodDefinition.Name})");

            // Stops at the first status code after which ResponseFormat is no longer None. If 200
            // has no schema but 201 has a JSON schema, the 201 response is used.
            foreach (var okResponse in GetOkResponseStatusCodes())
            {
                // At the moment we are only consuming one 'good' response type, eventually we might want to
                // distinguish between response schemas as a function of the result code, thus handling more
                // than one schema. For instance, a 200 could be the OAS object response, but a 206 might be a base64
                // encoded blob. But as a first step to close the gap with the previous version, we consume only one
                if (operation.Responses.TryGetValue(okResponse, out SwaggerSchema30.Response30 response))
                {
                    CreateResponse(methodDefinition, response);
                    if (methodDefinition.ResponseFormat != ResponseFormat.None)
                    {
                        break;
                    }
                }
            }
        }

        private string GetActionResponseSample(SwaggerSchema30.Response30 response)
        {
            response = TranslateRef(response);
            if (response != null)
            {
                // The same media type choice as for outputs, so the sample matches the chosen
                // content.
                var responseMediaType = GetResponseBodyContent(response, out _);

                if (responseMediaType != null && responseMediaType.Schema != null)
                {
                    return TryFormatJSON(GetTypeSample(responseMediaType.Schema));
                }
            }

            return null;
        }

        private void CreateActionResponseSample(MethodDefinition methodDefinition, SwaggerSchema30.Operation30 operation)
        {
            // Uses the first status code, in the same order as outputs, whose sample is non-empty.
            // An empty string is stored when none has one.
            foreach (var okResponse in GetOkResponseStatusCodes())
            {
                if (operation.Responses.TryGetValue(okResponse, out SwaggerSchema30.Response30 response))
                {
                    string sample = GetActionResponseSample(response);
                    if (!sample.IsNullOrEmpty())
                    {
                        methodDefinition.ResponseSample = sample;
                        return;
                    }
                }
            }

            methodDefinition.ResponseSample = string.Empty;
            return;
        }

        internal override string GetTypeSample(AbstractSwaggerSchema.TypeSchema schema, bool addQuotes = false)
        {
            // Only schemas without a type are treated as references, so a referencing schema and
            // its target share one cache entry.
            if (string.IsNullOrEmpty(schema.Type))
            {
                schema = TranslateRef(schema);
                if (schema is null) { return string.Empty; }
            }

            if (samplesCache.TryGetValue(schema, out string cachedSample))
            {
                return cachedSample;
            }
            else
            {
                // Deals with circular references prior to recursing
                samplesCache[schema] = "null";
            }

            // The cache key ignores addQuotes, so later calls get the quoting used by the first
            // call for that schema.
            string sample = InnerGetTypeSample(schema, addQuotes);

            // Here, the result is preserved in the cache, including an empty string (which could otherwise
            // be confused with a cache miss.
            samplesCache[schema] = sample;

            return sample;
        }

        #region Security

        public override bool SecurityDefinitionExists(string securityKey, out BaseJsonObject securityDef)
        {
            securityDef = null;
            // True only when the key names a non-null scheme. A missing or empty scheme map
            // returns false.
            if (!SwaggerDefinition.Components.SecuritySchemes.IsNullOrEmpty() && SwaggerDefinition.Components.SecuritySchemes.TryGetValue(securityKey, out SwaggerSchema30.SecuritySchemeBase value))
            {
                BaseJsonObject securityObject = value;
                if (securityObject != null)
                {
                    securityDef = securityObject;
                    return true;
                }
            }

            return false;
        }

        public override bool IsOAuth2ClientCredentialsDefinition(string securityKey, BaseJsonObject securityDef, out string tokenUrl, out string scopes)
        {
            tokenUrl = string.Empty;
            scopes = string.Empty;

            if (securityDef is SwaggerSchema30.OAuthObject30 oauth2Security && oauth2Security.Type.Equals("oauth2"))
            {
                // When no clientCredentials flow exists, the default pair has a null Value, which
                // leads to the warning below.
                var flow = oauth2Security.Flows.FirstOrDefault(flow => flow.Key.Equals("clientCredentials"));

                if (flow.Value == null)
                {
                    Warnings.AddWarning("Security scheme not supported", $"Security scheme for \"{securityKey}\" is not supported. Currently, the only OAuth 2.0 flow supported is the client credentials.");
                    return false;
                }

                Flow = flow.Value;
                tokenUrl = Flow.TokenUrl;

                // Compares the scopes requested in the first SecurityObject entry with the scope
                // names the flow defines. The result is joined with ", ", and requested names the
                // flow lacks are returned in unrecognizedScopes.
                scopes = string.Join(", ", GetCommonAndDifferentScopesWithSecurityDefinition(SecurityObject.FirstOrDefault().Value, Flow.Scopes.Keys.ToList(), out List<string> unrecognizedScopes));

                // If scopes were requested but none is recognized, the result is empty and a
                // warning is raised. If some are recognized, they are kept: a request for read and
                // admin, where the flow defines only read, gives "read" plus a warning for admin.
                if (!SecurityObject.FirstOrDefault().Value.IsEmpty() && scopes.IsEmpty())
                {
                    Warnings.AddWarning("Unrecognized scopes", $"The security object's scopes ({string.Join(", ", SecurityObject.FirstOrDefault().Value)}) " +
                        $"are not included in the security scheme definition for \"{securityKey}\". " +
                        "The scopes property will not be populated. You can always populate it manually.");
                    scopes = string.Empty;
                }
                else if (!unrecognizedScopes.IsEmpty())
                {
                    Warnings.AddWarning("Some unrecognized scopes", $"Some security object's scopes ({string.Join(", ", unrecognizedScopes)}) " +
                        $"are not included in the security scheme definition for \"{securityKey}\". " +
                        "These scopes will not be considered.");
                }

                return true;
            }
            else
            {
                Warnings.AddWarning("Security scheme not supported", $"Security scheme for \"{securityKey}\" is not supported.");
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Binary bodies skip type creation and always map to BinaryData.
        /// </summary>
        private AbstractTypeDefinition GetBodyParameterType(string typeName, AbstractSwaggerSchema.TypeSchema typeSchema, bool useBinaryFormat)
        {
            if (useBinaryFormat)
            {
                return SimpleTypeDefinition.Get(SimpleType.BinaryData);
            }
            return GetOrCreateTypeDefinition(typeName, typeSchema);
        }

        /// <summary>
        /// Strips the schemas prefix, so "#/components/schemas/Pet" gives "Pet". The reference is
        /// expected to start with that prefix.
        /// </summary>
        protected override string GetTypeOriginalName(AbstractSwaggerSchema.TypeSchema elementTypeSchema) =>
            elementTypeSchema.Ref.Substring(SwaggerSchema30.SchemasPath.Length);

        protected override string GetTypesPath() => SwaggerSchema30.SchemasPath;

        protected override void ResolveRef(BaseJsonObject obj, Uri externalFilePath)
        {
            // Reference resolution is delegated to the shared visitor's 3.0 variant, passing the
            // external file's path.
            SwaggerParserResolveRefVisitor.ResolveRef30(obj, externalFilePath);
        }
    }
}
