/*
 * Turns Swagger/OpenAPI JSON into REST client integrations in an eSpace.
 * CreateRestClientFromSwagger tries a 2.0 parser, then a 3.0 parser, and imports with the first
 * one that is valid and has a valid version. It resolves external references only from a
 * caller-supplied dictionary keyed by absolute URIs. GetSwaggerInfo runs the same detection but
 * only gathers endpoints, external references and methods, or records an error status when no
 * parser is chosen. It hands back CreateRestClient as the Create delegate, so the import happens
 * later with a workspace, which then fetches external references through GetExternalJson. In
 * GetSwaggerInfo, 3.0 documents are accepted only when a feature flag is enabled.
 */
using BridaNia.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.REST.Parser;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestPluginService : PluginService, IRestPluginService
    {
        private static readonly RestPluginService Instance = new RestPluginService();

        private RestClientDescriptor.ExternalReferenceLoadInfo GetExternalReferenceJson(Uri swaggerUri, Dictionary<Uri, string> dependencies, Uri dependencyUri)
        {
            // The reference is rebuilt by BuildExternalReferenceUri from the main document's URI
            // and the reference text before the lookup. Dictionary keys must match that rebuilt
            // form.
            dependencyUri = SwaggerParserResolveRefVisitor.BuildExternalReferenceUri(swaggerUri, dependencyUri.ToString());

            // A reference that is not in the dictionary stops the import with an exception. This
            // method does no fetching of its own.
            if (!dependencies.TryGetValue(dependencyUri, out var spec))
            {
                throw new Exception($"Dependency {dependencyUri} not found in the dictionary");
            }

            var modelFolder = ""; // project-less context, we don't know where to write json contents to;
            var modelFileName = ""; // project-less context, we don't know intended file name;
            return new RestClientDescriptor.ExternalReferenceLoadInfo(spec, modelFolder, modelFileName);
        }
        /// <summary>
        /// Overload with no document URI and no dependency dictionary.
        /// </summary>
        public IRestClient CreateRestClientFromSwagger(IESpace eSpace, string swaggerJson, IKey key)
        {
            return CreateRestClientFromSwagger(eSpace, swaggerJson, null, null, key);
        }

        public IRestClient CreateRestClientFromSwagger(IESpace eSpace, string swaggerJson, Uri swaggerUri, Dictionary<Uri, string> dependencies, IKey key)
        {
            // A null or empty dictionary skips this check. Otherwise every key must be absolute,
            // and a single relative key fails the whole call before any parsing.
            if (dependencies != null && dependencies.Any())
            {
                bool absolute = true;
                foreach (var d in dependencies.Keys)
                {
                    absolute = absolute && d.IsAbsoluteUri;
                }

                if (!absolute)
                {
                    throw new Exception("All dependencies need to have an absolute URI specified");
                }
            }

            // Version 2.0 is tried first. The 3.0 parser is built only when the 2.0 parser is not
            // valid or fails its version check.
            var parser20 = new SwaggerParser20(swaggerJson, swaggerUri);

            if (parser20.IsValid() && parser20.IsVersionValid())
            {
                // No workspace is passed to the import. External references are served only from
                // the dependency dictionary through GetExternalReferenceJson.
                var client = eSpace.CreateIntegration<IRestClient>(null, key);

                var warnings = RestClientDescriptor.ImportFromSwaggerDefinition(
                    null,
                    client,
                    parser20,
                    (uri, status, errorMessage, fromLocalFile) => GetExternalReferenceJson(swaggerUri, dependencies, uri));
                return client;
            }

            var parser30 = new SwaggerParser30(swaggerJson, swaggerUri);

            if (parser30.IsValid() && parser30.IsVersionValid())
            {
                var client = eSpace.CreateIntegration<IRestClient>(null, key);

                var warnings = RestClientDescriptor.ImportFromSwaggerDefinition(
                    null,
                    client,
                    parser30,
                    (uri, status, errorMessage, fromLocalFile) => GetExternalReferenceJson(swaggerUri, dependencies, uri));
                return client;
            }

            // Null means neither parser accepted the JSON, and no integration was created in the
            // eSpace.
            return null;
        }

        /// <summary>
        /// Only 3.0 documents report endpoints, taken from their servers list. A 2.0 document keeps
        /// an empty endpoint list.
        /// </summary>
        public ISwaggerInfo GetSwaggerInfo(IESpace eSpace, string swaggerJson, Uri swaggerUri = null)
        {
            IEnumerable<IEndpoint> endpoints = Enumerable.Empty<IEndpoint>();
            IEnumerable<string> externalReferences = Enumerable.Empty<string>();
            IEnumerable<RESTMethod> methods = Enumerable.Empty<RESTMethod>();
            // Stays null on success and is set only when neither parser is chosen.
            string status = null;

            AbstractSwaggerParser parser = null;
            var swaggerParser20 = new SwaggerParser20(swaggerJson, swaggerUri);

            if (swaggerParser20.IsValid() && swaggerParser20.IsVersionValid())
            {
                parser = swaggerParser20;
                externalReferences = GetExternalReferences(swaggerParser20);
                methods = swaggerParser20.GetMethods<SwaggerSchema20.Operation20, SwaggerSchema20.Parameter20, SwaggerSchema20.Response20, SwaggerSchema20.Header20>(swaggerParser20.SwaggerDefinition.Paths);
            }
            else
            {
                var swaggerParser30 = new SwaggerParser30(swaggerJson, swaggerUri);

                // The flag is checked first. With the flag off, a valid 3.0 document falls to
                // GetInvalidParserStatus, which returns "InvalidVersion" because the 3.0 parser is
                // valid.
                if (WorkspaceProvider.Features.IsFeatureEnabled("f5fcaeed-f2d6-5003-a478-1f787df1776a") &&
                    swaggerParser30.IsValid() && swaggerParser30.IsVersionValid())
                {
                    parser = swaggerParser30;
                    externalReferences = GetExternalReferences(swaggerParser30);
                    endpoints = GetEndpoints(swaggerParser30);
                    methods = swaggerParser30.GetMethods<SwaggerParser30.SwaggerSchema30.Operation30, SwaggerParser30.SwaggerSchema30.Parameter30, SwaggerParser30.SwaggerSchema30.Response30, SwaggerParser30.SwaggerSchema30.Header30>(swaggerParser30.SwaggerDefinition.Paths);
                }
                else
                {
                    status = GetInvalidParserStatus(swaggerParser20, swaggerParser30);
                }
            }

            // When status is set, parser stays null. Create is bound to CreateRestClient, so the
            // actual import waits until the caller supplies a workspace and a key.
            var info = new SwaggerInfo(parser)
            {
                ErrorStatus = status,
                Endpoints = endpoints,
                ExternalReferences = externalReferences,
                Methods = methods,
                Create = CreateRestClient
            };

            return info;
        }

        private Tuple<IRestClient, IEnumerable<Warning>> CreateRestClient(
            IWorkspace workspace,
            IESpace eSpace,
            ISwaggerInfo swaggerInfo,
            IKey key,
            string endpoint = null,
            RefreshRest refresh = null,
            IRestClient client = null)
        {
            // An invalid info yields a pair of nulls instead of throwing.
            if (!swaggerInfo.IsValid)
            {
                return Tuple.Create<IRestClient, IEnumerable<Warning>>(null, null);
            }

            // Imports into a client passed in by the caller, or otherwise creates a new one in the
            // eSpace.
            client = client ?? eSpace.CreateIntegration<IRestClient>(null, key);

            // The refresh flag argument is true exactly when a refresh callback is supplied. The
            // methods gathered earlier by GetSwaggerInfo are passed along.
            var warnings = RestClientDescriptor.ImportFromSwaggerDefinition(
                workspace,
                client,
                swaggerInfo.Parser,
                (uri, status, errorMessage, fromLocalFile) => RestClientDescriptor.GetExternalJson(workspace, uri, status, errorMessage, fromLocalFile),
                endpoint,
                null,
                (refresh != null),
                refresh,
                swaggerInfo.Methods
            );
            return Tuple.Create(client, warnings);
        }

        private IEnumerable<string> GetExternalReferences(AbstractSwaggerParser parser)
        {
            // An invalid parser or a missing reference list gives an empty sequence instead of
            // null.
            if (!parser.IsValid() || !parser.IsVersionValid() || parser.ExternalRefURIs == null)
            {
                return Enumerable.Empty<string>();
            }

            // Each reference URI is projected to its string form, and the projection runs only
            // when the sequence is enumerated.
            return parser.ExternalRefURIs.Select(externalRef => externalRef.ToString());
        }

        private IEnumerable<IEndpoint> GetEndpoints(SwaggerParser30 swaggerParser30)
        {
            if (!swaggerParser30.IsValid() || !swaggerParser30.IsVersionValid() || swaggerParser30.SwaggerDefinition == null ||
                swaggerParser30.SwaggerDefinition.Servers == null)
            {
                return Enumerable.Empty<IEndpoint>();
            }

            // Each server's URL and description become one endpoint. The projection is deferred
            // like the one above.
            return swaggerParser30.SwaggerDefinition.Servers.Select(server => new Endpoint { Url = server.Url, Description = server.Description });
        }

        /// <summary>
        /// Separates a document that parses but has an unsupported version from one that neither
        /// parser can read. For example, 2.0 invalid and 3.0 valid gives "InvalidVersion", while
        /// both invalid gives "Invalid20".
        /// </summary>
        private string GetInvalidParserStatus(SwaggerParser20 swaggerParser20, SwaggerParser30 swaggerParser30)
        {
            if (swaggerParser20.IsValid() || swaggerParser30.IsValid())
            {
                return "InvalidVersion";
            }
            return !swaggerParser20.IsValid() ? "Invalid20" : "Invalid30";
        }
    }
}
