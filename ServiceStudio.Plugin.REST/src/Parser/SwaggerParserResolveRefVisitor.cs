/*
 * Rewrites the Ref of each object in a Swagger 2.0 or OpenAPI 3.0 object tree so it is expressed
 * against the location of an external file. ResolveRef30 and ResolveRef20 are the entry points.
 * Each matches the runtime type of the object and hands it to a private ResolveRef overload. Each
 * overload replaces its own Ref through GetRefFullPath, then descends into the nested responses,
 * headers, parameters, request bodies, content and schemas. Objects are changed in place, so one
 * call on a loaded fragment updates refs at every depth the overloads reach.
 */
using System;
using System.Collections.Generic;
using SwaggerParser30 = ServiceStudio.Plugin.REST.Parser.SwaggerParser30;
using SwaggerSchema20 = ServiceStudio.Plugin.REST.Parser.SwaggerSchema20;

namespace ServiceStudio.Plugin.REST.Parser {
    internal class SwaggerParserResolveRefVisitor {


        #region Swagger 3.0
        /// <summary>
        /// Entry point for 3.0 objects. An object whose type matches none of the cases is left
        /// unchanged, and the first matching case decides which overload runs.
        /// </summary>
        internal static void ResolveRef30(BaseJsonObject obj, Uri externalFilePath) {
            switch (obj) {
                case SwaggerParser30.SwaggerSchema30.Response30 response:
                    ResolveRef(response, externalFilePath);
                    break;
                case AbstractSwaggerSchema.TypeSchema type:
                    ResolveRef(type, externalFilePath);
                    break;
                case SwaggerParser30.SwaggerSchema30.Header30 header:
                    ResolveRef(header, externalFilePath);
                    break;
                case SwaggerParser30.SwaggerSchema30.Parameter30 parameter:
                    ResolveRef(parameter, externalFilePath);
                    break;
                case AbstractSwaggerSchema.PathItem<SwaggerParser30.SwaggerSchema30.Operation30, SwaggerParser30.SwaggerSchema30.Parameter30, SwaggerParser30.SwaggerSchema30.Response30, SwaggerParser30.SwaggerSchema30.Header30> pathItem:
                    ResolveRef(pathItem, externalFilePath);
                    break;
                case SwaggerParser30.SwaggerSchema30.RequestBody requestBody:
                    ResolveRef(requestBody, externalFilePath);
                    break;
            }
        }

        /// <summary>
        /// The response's own Ref is rewritten first, then the schemas inside its content and each
        /// of its headers.
        /// </summary>
        private static void ResolveRef(SwaggerParser30.SwaggerSchema30.Response30 response, Uri externalFilePath) {
            if (response.Ref != null)
                response.Ref = GetRefFullPath(response.Ref, externalFilePath);
            if (response.Content != null)
                ResolveRef(response.Content, externalFilePath);
            if (response.Headers != null)
                foreach (KeyValuePair<string, SwaggerParser30.SwaggerSchema30.Header30> header in response.Headers)
                    ResolveRef(header.Value, externalFilePath);
        }
        /// <summary>
        /// Content maps media-type names to media-type objects. Entries whose Schema is null are
        /// skipped.
        /// </summary>
        private static void ResolveRef(SwaggerParser30.SwaggerSchema30.ContentObject responseContent, Uri externalFilePath) {
            foreach (KeyValuePair<string, SwaggerParser30.SwaggerSchema30.MediaTypeObject> mediaTypeOjbect in responseContent)
                if (mediaTypeOjbect.Value.Schema != null)
                    ResolveRef(mediaTypeOjbect.Value.Schema, externalFilePath);
        }
        /// <summary>
        /// A header can carry both Content and Schema, and each present branch is followed on its
        /// own.
        /// </summary>
        private static void ResolveRef(SwaggerParser30.SwaggerSchema30.Header30 header, Uri externalFilePath) {
            if (header.Ref != null)
                header.Ref = GetRefFullPath(header.Ref, externalFilePath);
            if (header.Content != null)
                ResolveRef(header.Content, externalFilePath);
            if (header.Schema != null)
                ResolveRef(header.Schema, externalFilePath);
        }
        /// <summary>
        /// An operation has no Ref of its own here. Only its parameters, its request body and each
        /// response are visited.
        /// </summary>
        private static void ResolveRef(SwaggerParser30.SwaggerSchema30.Operation30 operation, Uri externalFilePath) {
            if (operation.Parameters != null)
                foreach (SwaggerParser30.SwaggerSchema30.Parameter30 parameter in operation.Parameters)
                    ResolveRef(parameter, externalFilePath);
            if (operation.RequestBody != null)
                ResolveRef(operation.RequestBody, externalFilePath);
            if (operation.Responses != null)
                foreach (KeyValuePair<string, SwaggerParser30.SwaggerSchema30.Response30> responses in operation.Responses)
                    ResolveRef(responses.Value, externalFilePath);
        }
        private static void ResolveRef(SwaggerParser30.SwaggerSchema30.Parameter30 parameter, Uri externalFilePath) {
            if (parameter.Ref != null)
                parameter.Ref = GetRefFullPath(parameter.Ref, externalFilePath);
            if (parameter.Schema != null)
                ResolveRef(parameter.Schema, externalFilePath);
        }
        /// <summary>
        /// Only the get, post, patch, put and delete operations are visited, plus the parameters
        /// declared at path level.
        /// </summary>
        private static void ResolveRef(AbstractSwaggerSchema.PathItem<SwaggerParser30.SwaggerSchema30.Operation30, SwaggerParser30.SwaggerSchema30.Parameter30, SwaggerParser30.SwaggerSchema30.Response30, SwaggerParser30.SwaggerSchema30.Header30> pathItem, Uri externalFilePath) {
            if (pathItem.Ref != null)
                pathItem.Ref = GetRefFullPath(pathItem.Ref, externalFilePath);
            if (pathItem.Get != null)
                ResolveRef(pathItem.Get, externalFilePath);
            if (pathItem.Post != null)
                ResolveRef(pathItem.Post, externalFilePath);
            if (pathItem.Patch != null)
                ResolveRef(pathItem.Patch, externalFilePath);
            if (pathItem.Put != null)
                ResolveRef(pathItem.Put, externalFilePath);
            if (pathItem.Delete != null)
                ResolveRef(pathItem.Delete, externalFilePath);
            if (pathItem.Parameters != null)
                foreach (SwaggerParser30.SwaggerSchema30.Parameter30 parameter in pathItem.Parameters)
                    ResolveRef(parameter, externalFilePath);
        }
        private static void ResolveRef(SwaggerParser30.SwaggerSchema30.RequestBody requestBody, Uri externalFilePath) {
            if (requestBody.Ref != null)
                requestBody.Ref = GetRefFullPath(requestBody.Ref, externalFilePath);
            if (requestBody.Content != null)
                ResolveRef(requestBody.Content, externalFilePath);
        }
        #endregion Swagger 3.0

        #region Swagger 2.0
        /// <summary>
        /// Same dispatch for 2.0 objects. There are no header or request-body cases, because this
        /// branch handles only responses, schemas, parameters and path items.
        /// </summary>
        internal static void ResolveRef20(BaseJsonObject obj, Uri externalFilePath) {
            switch (obj) {
                case SwaggerSchema20.Response20 response:
                    ResolveRef(response, externalFilePath);
                    break;
                case AbstractSwaggerSchema.TypeSchema type:
                    ResolveRef(type, externalFilePath);
                    break;
                case SwaggerSchema20.Parameter20 parameter:
                    ResolveRef(parameter, externalFilePath);
                    break;
                case AbstractSwaggerSchema.PathItem<SwaggerSchema20.Operation20, SwaggerSchema20.Parameter20, SwaggerSchema20.Response20, SwaggerSchema20.Header20> pathItem:
                    ResolveRef(pathItem, externalFilePath);
                    break;
            }
        }

        /// <summary>
        /// In 2.0 a response holds a single Schema instead of a content map.
        /// </summary>
        private static void ResolveRef(SwaggerSchema20.Response20 response, Uri externalFilePath) {
            if (response.Ref != null)
                response.Ref = GetRefFullPath(response.Ref, externalFilePath);
            if (response.Schema != null)
                ResolveRef(response.Schema, externalFilePath);

        }
        private static void ResolveRef(SwaggerSchema20.Operation20 operation, Uri externalFilePath) {
            if (operation.Parameters != null)
                foreach (SwaggerSchema20.Parameter20 parameter in operation.Parameters)
                    ResolveRef(parameter, externalFilePath);
            if (operation.Responses != null)
                foreach (KeyValuePair<string, SwaggerSchema20.Response20> response in operation.Responses)
                    ResolveRef(response.Value, externalFilePath);
        }
        /// <summary>
        /// A 2.0 parameter may describe array elements through Items as well as carry a Schema, and
        /// both are followed.
        /// </summary>
        private static void ResolveRef(SwaggerSchema20.Parameter20 parameter, Uri externalFilePath) {
            if (parameter.Ref != null)
                parameter.Ref = GetRefFullPath(parameter.Ref, externalFilePath);
            if (parameter.Items != null)
                ResolveRef(parameter.Items, externalFilePath);
            if (parameter.Schema != null)
                ResolveRef(parameter.Schema, externalFilePath);
        }
        private static void ResolveRef(AbstractSwaggerSchema.PathItem<SwaggerSchema20.Operation20, SwaggerSchema20.Parameter20, SwaggerSchema20.Response20, SwaggerSchema20.Header20> pathItem, Uri externalFilePath) {
            if (pathItem.Ref != null)
                pathItem.Ref = GetRefFullPath(pathItem.Ref, externalFilePath);
            if (pathItem.Get != null)
                ResolveRef(pathItem.Get, externalFilePath);
            if (pathItem.Post != null)
                ResolveRef(pathItem.Post, externalFilePath);
            if (pathItem.Patch != null)
                ResolveRef(pathItem.Patch, externalFilePath);
            if (pathItem.Put != null)
                ResolveRef(pathItem.Put, externalFilePath);
            if (pathItem.Delete != null)
                ResolveRef(pathItem.Delete, externalFilePath);
            if (pathItem.Parameters != null)
                foreach (SwaggerSchema20.Parameter20 parameter in pathItem.Parameters)
                    ResolveRef(parameter, externalFilePath);
        }
        #endregion Swagger 2.0

        /// <summary>
        /// Shared by both versions. It recurses into each property schema, the Items schema and
        /// each AllOf member, so nested definitions at any depth are rewritten.
        /// </summary>
        private static void ResolveRef(AbstractSwaggerSchema.TypeSchema typeSchema, Uri externalFilePath) {
            if (typeSchema.Ref != null)
                typeSchema.Ref = GetRefFullPath(typeSchema.Ref, externalFilePath);
            if (typeSchema.Properties != null)
                foreach (KeyValuePair<string, AbstractSwaggerSchema.TypeSchema> datatypeProperty in typeSchema.Properties)
                    ResolveRef(datatypeProperty.Value, externalFilePath);
            if (typeSchema.Items != null)
                ResolveRef(typeSchema.Items, externalFilePath);
            if (typeSchema.AllOf != null)
                foreach (AbstractSwaggerSchema.TypeSchema schema in typeSchema.AllOf)
                    ResolveRef(schema, externalFilePath);
        }
        /// <summary>
        /// The resolved Uri is turned back into its original string form, so Ref stays a string.
        /// </summary>
        private static string GetRefFullPath(string reference, Uri externalFilePath) {
            return BuildExternalReferenceUri(externalFilePath, reference).OriginalString;
        }

        internal static Uri BuildExternalReferenceUri(Uri baseUri, string url) {
            if (url.StartsWith("//")) {
                url = baseUri.Scheme + ":" + url;
            } else if (url.StartsWith("#")) {
                url = baseUri.AbsolutePath + url;
            }

            // With no base, an absolute reference is returned as parsed.
            if (baseUri == null && Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) {
                return uri;
            }

            // A parsed reference is combined with the base by standard relative resolution. For
            // example, models/pet.json against a base ending in /specs/api.json resolves to
            // /specs/models/pet.json on the same host. An absolute reference keeps its own
            // location. With no base, the parsed value is returned unchanged.
            if (Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out Uri relativeUri)) {
                return baseUri == null ? relativeUri : new Uri(baseUri, relativeUri);
            }

            // Text that parses as no kind of Uri yields null.
            return null;
        }
    }
}
